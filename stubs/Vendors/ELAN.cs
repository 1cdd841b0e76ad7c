// Stand-in for the ELAN local-notification plug-in (ELANNotification, ELANManager): nothing reaches
// the device. send() adds the notification to ELANManager.scheduled; the cancel calls remove them
// and are counted, for tests to read.
using System.Collections.Generic;

public class ELANNotification
{
    public string title, message;
    public int delay, repetition;
    public bool useSound, useVibration;

    public void send() { ELANManager.scheduled.Add(this); }
}

public static class ELANManager
{
    public static readonly List<ELANNotification> scheduled = new List<ELANNotification>();
    public static int cancelRepeatingCount, cancelAllCount;

    public static void CancelRepeatingNotification()
    {
        cancelRepeatingCount++;
        scheduled.RemoveAll(n => n.repetition > 0);
    }

    public static void CancelAllNotifications()
    {
        cancelAllCount++;
        scheduled.Clear();
    }
}
