using System;

namespace UniRateWP {
/// <summary>
/// None must stay first: as value zero it is the default of the unset result field.
/// </summary>
public enum UniRatePromptResult { None, Rate, Cancel, Later };

public class UniRateEventArgs : EventArgs {

public UniRatePromptResult Result { get; set; }

}

}
