/// <summary>
/// A callback type taking no arguments and returning no value.
/// </summary>
public delegate void ClickHandlerNoArgument();
