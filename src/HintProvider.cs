/// <summary>
/// Supplies hint text on demand through MakeHint.
/// </summary>
public interface HintProvider
{
	string MakeHint ();
}
