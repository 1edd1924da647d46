// Stand-in for the native-dialog plug-in: Show prints the title, the message and numbered buttons, reads the chosen
// number from standard input and calls that button's listener.
using System;
using System.Collections.Generic;

public enum MNDialogResult { RATED, RATE_REMIND, RATE_NO_THANKS }

public class MNPopup
{
    private readonly string title;
    private readonly string message;
    private readonly List<(string text, Action listener)> actions = new List<(string, Action)>();

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string text, Action listener)
    {
        actions.Add((text, listener));
    }

    public void Show()
    {
        Console.WriteLine("[" + title + "] " + message);
        for (int i = 0; i < actions.Count; i++)
        {
            Console.WriteLine("  " + (i + 1) + ") " + actions[i].text);
        }
        if (int.TryParse(Console.ReadLine(), out int chosen) && chosen >= 1 && chosen <= actions.Count)
        {
            actions[chosen - 1].listener();
        }
    }
}

public class MNRateUsPopup : MNPopup
{
    private string url;
    private Action rated;
    private Action remind;
    private Action declined;

    public MNRateUsPopup(string title, string message, string rate, string later, string decline) : base(title, message)
    {
        AddAction(rate, delegate () { Console.WriteLine("Opening " + url); rated?.Invoke(); });
        AddAction(later, delegate () { remind?.Invoke(); });
        AddAction(decline, delegate () { declined?.Invoke(); });
    }

    public void SetAndroidAppUrl(string url)
    {
        this.url = url;
    }

    public void AddRateUsListener(Action listener)
    {
        rated += listener;
    }

    public void AddRemindListener(Action listener)
    {
        remind += listener;
    }

    public void AddDeclineListener(Action listener)
    {
        declined += listener;
    }
}
