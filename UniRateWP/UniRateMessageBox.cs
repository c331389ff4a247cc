/*
 * Defines the prompt outcomes and a box that passes its title, message and three labels to
 * Phone.MessageBoxScreen, then reports the pressed value through Dismissed.
 */
using System;

namespace UniRateWP {
public enum UniRatePromptResult { None, Rate, Cancel, Later };

public class UniRateEventArgs : EventArgs {

public UniRatePromptResult Result { get; set; }

}

public class UniRateMessageBox {

readonly string title, message;
readonly string[] buttons;

public event EventHandler<UniRateEventArgs> Dismissed;

public UniRateMessageBox(string aTitle, string aMsg, string aRateTitle, string aCanceltitle, string aRemindTitle) {
title = aTitle;
message = aMsg;
buttons = new[] { aRateTitle, aCanceltitle, aRemindTitle };
}

// Button N gives result N: the buttons stand in the enum's order after None.
public void Show() {
int pressed = Phone.MessageBoxScreen.Show(title, message, buttons);
// Dismissed is invoked directly, so a handler must be attached before Show; pressed 2 becomes
// Cancel.
Dismissed(this, new UniRateEventArgs { Result = (UniRatePromptResult)pressed });
}

}

}
