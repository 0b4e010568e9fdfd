// Stand-in for DevExpress Blazor: the enums, the window's element info and the window's and popup's closed-event arguments the screens use.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor
{
    #region Enums
    /// <summary>When an editor hands back its edited value.</summary>
    public enum BindValueMode { OnLostFocus, OnInput }

    /// <summary>When a text editor shows its clear button.</summary>
    public enum DataEditorClearButtonDisplayMode { Never, Auto }

    /// <summary>Where a form item's caption sits: beside (Horizontal, Left) or above (Vertical, Top) its editor.</summary>
    public enum CaptionPosition { Horizontal, Vertical, Left, Top }

    /// <summary>How a list box selects; both select one item.</summary>
    public enum ListBoxSelectionMode { Single, Default }

    /// <summary>How a masked input reads its Mask.</summary>
    public enum MaskMode { RegEx }

    /// <summary>How a check box looks.</summary>
    public enum CheckType { CheckBox, Switch }

    /// <summary>Where a check box's label sits.</summary>
    public enum LabelPosition { Left }

    /// <summary>How a check box's label and box share the row.</summary>
    public enum CheckBoxContentAlignment { SpaceBetween }

    /// <summary>Which form items align their captions.</summary>
    public enum ItemCaptionAlignment { All }

    /// <summary>A button's colour.</summary>
    public enum ButtonRenderStyle { Primary, Secondary }

    /// <summary>A browser window size class (XSmall: under 576 px wide).</summary>
    public enum DeviceSize { XSmall }
    #endregion

    #region Window helpers
    /// <summary>What a DxWindow hands its body and footer templates.</summary>
    public interface IPopupElementInfo
    {
        /// <summary>Closes the window (raising its Closed).</summary>
        EventCallback CloseCallback { get; }
    }

    /// <summary>Arguments of DxWindow.Closed.</summary>
    public class WindowClosedEventArgs : EventArgs
    {
    }

    /// <summary>Arguments of DxPopup.Closed.</summary>
    public class PopupClosedEventArgs : EventArgs
    {
    }
    #endregion
}
