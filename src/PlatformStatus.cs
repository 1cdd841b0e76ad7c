using UnityEngine;

// The device's settings; a native plug-in on the device, read here from the engine host's settings.
public class PlatformStatus {
  public static string CurrentLanguage() { return Engine.language; }
  public static string CountryCode() { return Engine.countryCode; }
}
