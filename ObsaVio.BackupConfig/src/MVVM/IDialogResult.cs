using System;

namespace MVVM
{
    /// <summary>
    /// A view model shown as a dialog: DialogService sets the actions that close it with true,
    /// false or null.
    /// </summary>
    public interface IDialogResult
    {
        Action DialogResultTrueAction { get; set; }
        Action DialogResultFalseAction { get; set; }
        Action DialogResultNullAction { get; set; }
    }
}
