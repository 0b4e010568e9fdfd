/*
 * Builds, entirely in code, a three-tab options form and a warning popup. The tabs cover general
 * settings, RFID reader and antenna settings, and two password changes, each made of DevExpress
 * Blazor editors that small helper methods emit, each bound to a field of this component. On
 * initialization the fields are filled from the injected AppOptions snapshot, and each editor
 * writes edits back into its field through a change callback, so these fields are the state shared
 * between rendering and the handlers. The two password handlers hash the entered current password
 * and compare it with the stored hash. On success they rewrite the matching key in
 * appsettings.json and in the in-memory options, then clear the inputs. Failures are reported
 * through the popup, whose reference is captured during rendering and must exist before either
 * handler calls it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DevExpress.Blazor;
using ElnoNo.ShippingMgr.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using RenleTro.Utility;

namespace ElnoNo.ShippingMgr.Pages
{
    public class PopupOptions : ComponentBase
    {
        /// <summary>
        /// Each handler and OnInitializedAsync reads through Value; the password handlers also
        /// assign into it, so later checks against this same options instance see the new hash.
        /// </summary>
        [Inject]
        private IOptionsSnapshot<AppOptions> appOptions { get; set; }

        /// <summary>
        /// Selected tab, kept in two-way sync with DxFormLayoutTabPages so the chosen tab survives
        /// re-renders; 0 is General, 1 Components, 2 Security.
        /// </summary>
        private int TabIndex { get; set; }

        /// <summary>
        /// Set by the component reference capture in BuildRenderTree and null until that render has
        /// run, so every ShowAsync call depends on the popup having been rendered first.
        /// </summary>
        private DxPopup popupWarningRef;
        /// <summary>
        /// Mirrors the popup's visibility; VisibleChanged writes it back when the popup is closed
        /// from the UI, so the next render does not reopen it.
        /// </summary>
        private bool PopupWarningVisible { get; set; }

        /// <summary>
        /// Title and message for the single shared warning popup; the password handlers set both
        /// before calling ShowAsync.
        /// </summary>
        private string warningHeader { get; set; } = "";
        private string warningBody { get; set; } = "";

        //REG EX'S FOR FIELD INPUTS
        private string RegExIP { get; set; } = @"(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)";
        /// <summary>
        /// Matches 1 to 99999 with no leading zero: each alternative fixes the first digit to 1-9
        /// and adds zero to four more digits, so 42 is accepted but 042 and 0 are not.
        /// </summary>
        private string RegExPlantNum { get; set; } = @"([1-9]|[1-9][0-9]|[1-9][0-9][0-9]|[1-9][0-9][0-9][0-9]|[1-9][0-9][0-9][0-9][0-9])";
        /// <summary>
        /// Same shape limited to one to three digits, so 1 through 999.
        /// </summary>
        private string RegExNumRecords { get; set; } = @"([1-9]|[1-9][0-9]|[1-9][0-9][0-9])";
        /// <summary>
        /// Same shape as the plant number pattern: whole seconds from 1 through 99999.
        /// </summary>
        private string RegExRefreshTmr { get; set; } = @"([1-9]|[1-9][0-9]|[1-9][0-9][0-9]|[1-9][0-9][0-9][0-9]|[1-9][0-9][0-9][0-9][0-9])";

        //SECURITY TAB
        [Parameter] public string CurrentPassword { get; set; } = "";
        /// <summary>
        /// Inputs for two independent password changes; each group of three is cleared only after
        /// its own successful save and is left as typed on any failure.
        /// </summary>
        [Parameter] public string NewPassword { get; set; } = "";
        [Parameter] public string ReenterNewPassword { get; set; } = "";
        [Parameter] public string CurrentMarkCompletePassword { get; set; } = "";
        [Parameter] public string NewMarkCompletePassword { get; set; } = "";
        [Parameter] public string ReenterNewMarkCompletePassword { get; set; } = "";

        //GENERAL TAB
        [Parameter] public string CoreEndpointName { get; set; } = "";
        /// <summary>
        /// Kept as strings because the masked inputs bind string values; the IP pattern limits what
        /// can be typed.
        /// </summary>
        [Parameter] public string PrinterRFIDIPAddress { get; set; } = "";
        [Parameter] public string PrinterRunnerIPAddress { get; set; } = "";
        [Parameter] public string PlantNumber { get; set; } = "";
        /// <summary>
        /// Loaded from options, but replaced by the current local time when the stored value equals
        /// the fixed date checked in OnInitializedAsync.
        /// </summary>
        [Parameter] public DateTime LoadDate { get; set; }
        [Parameter] public string RefreshTimer { get; set; } = "";
        [Parameter] public bool EnableFinishedOrderPull { get; set; } = false;
        [Parameter] public bool EnableMinimumCutoffDate { get; set; } = false;
        /// <summary>
        /// Edited independently of EnableMinimumCutoffDate; nothing here disables the date editor
        /// when the switch is off.
        /// </summary>
        [Parameter] public DateTime MinimumCutoffDate { get; set; }

        //COMPONENTS TAB   
        [Parameter] public string IOIPAddress { get; set; } = "";
        /// <summary>
        /// Reader and I/O addresses use the same IP mask as the general tab's addresses.
        /// </summary>
        [Parameter] public string ReaderIPAddress { get; set; } = "";
        [Parameter] public bool Antenna1Enabled { get; set; } = false;
        [Parameter] public bool Antenna2Enabled { get; set; } = false;
        [Parameter] public bool Antenna3Enabled { get; set; } = false;
        [Parameter] public bool Antenna4Enabled { get; set; } = false;
        /// <summary>
        /// Default 22.0 lies inside the 10 to 32 range the power spin editors enforce; defaults
        /// remain only if loading options fails before these fields are assigned.
        /// </summary>
        [Parameter] public decimal Antenna1Power { get; set; } = 22.0M;
        [Parameter] public decimal Antenna2Power { get; set; } = 22.0M;
        [Parameter] public decimal Antenna3Power { get; set; } = 22.0M;
        [Parameter] public decimal Antenna4Power { get; set; } = 22.0M;
        /// <summary>
        /// Default -70 lies inside the -80 to -30 range the sensitivity spin editors enforce.
        /// </summary>
        [Parameter] public decimal Antenna1Sens { get; set; } = -70.0M;
        [Parameter] public decimal Antenna2Sens { get; set; } = -70.0M;
        [Parameter] public decimal Antenna3Sens { get; set; } = -70.0M;
        [Parameter] public decimal Antenna4Sens { get; set; } = -70.0M;
        [Parameter] public bool EnableIO { get; set; } = false;

        // LAYOUT
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            // The form layout sits inside the wrapper div, while the popup is emitted after the
            // div closes, as a sibling rather than inside the form.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "popup-options");
            builder.AddAttribute(2, "b-uh4ya6p2im");
            builder.OpenComponent<DxFormLayout>(3);
            // Casting the method group to RenderFragment makes it the layout's child content, so
            // the tabs are built when the layout renders them.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildTabPages);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenComponent<DxPopup>(5);
            builder.AddAttribute(6, "HeaderText", warningHeader);
            builder.AddAttribute(7, "BodyText", warningBody);
            builder.AddAttribute(8, "AllowDrag", true);
            builder.AddAttribute(9, "Visible", PopupWarningVisible);
            // Two-way visibility binding: when the popup reports false on close, the field
            // follows.
            builder.AddAttribute(10, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { PopupWarningVisible = value; }));
            // Keeps the live DxPopup instance so the password handlers can call ShowAsync on it.
            builder.AddComponentReferenceCapture(11, value => { popupWarningRef = (DxPopup)value; });
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits the tab container; each page is placed in its own region at 0, 1 and 2, so the
        /// sequence numbers inside each page can restart at 0 without clashing.
        /// </summary>
        private void BuildTabPages(RenderTreeBuilder builder) {
            builder.OpenComponent<DxFormLayoutTabPages>(0);
            builder.AddAttribute(1, "CssClass", "popup-tab");
            builder.AddAttribute(2, "ActiveTabIndex", TabIndex);
            // Records the user's tab switch; without it the next render would push the old
            // TabIndex back as the active tab.
            builder.AddAttribute(3, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, value => { TabIndex = value; }));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(tabs => {
                AddTabPage(tabs, 0, "General", "general-tab", BuildGeneralTab);
                AddTabPage(tabs, 1, "Components", "rfid-tab", BuildComponentsTab);
                AddTabPage(tabs, 2, "Security", "security-tab", BuildSecurityTab);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field is one layout item wrapping one editor: the content lambda receives the
        /// item's builder b, and the setter and getter lambdas give the editor its change callback
        /// and binding expression. Spans of 6 put two items per row on medium screens, 12 a full
        /// row.
        /// </summary>
        private void BuildGeneralTab(RenderTreeBuilder builder) {
            // RegExIP accepts four dot-separated octets, each either 25 followed by 0-5, 2 then
            // 0-4 then any digit, or an optional 0 or 1 followed by one or two digits, which
            // limits each octet to 0 through 255.
            AddLayoutItem(builder, 0, "CoreEndpointName", "Core IP Address:", "coreendpoint-caption", CaptionPosition.Horizontal, 6,
                b => AddMaskedInput(b, RegExIP, CoreEndpointName, value => { CoreEndpointName = value; }, () => CoreEndpointName));
            AddLayoutItem(builder, 1, "PrinterRFIDIPAddress", "RFID Printer IP Address:", "printerrfidipaddress-caption", CaptionPosition.Horizontal, 6,
                b => AddMaskedInput(b, RegExIP, PrinterRFIDIPAddress, value => { PrinterRFIDIPAddress = value; }, () => PrinterRFIDIPAddress));
            AddLayoutItem(builder, 2, "PrinterRunnerIPAddress", "Runner Printer IP Address:", "printerrunneripaddress-caption", CaptionPosition.Horizontal, 6,
                b => AddMaskedInput(b, RegExIP, PrinterRunnerIPAddress, value => { PrinterRunnerIPAddress = value; }, () => PrinterRunnerIPAddress));
            AddLayoutItem(builder, 3, "PlantNumber", "Plant Number:", "plantnumber-caption", CaptionPosition.Horizontal, 6,
                b => AddMaskedInput(b, RegExPlantNum, PlantNumber, value => { PlantNumber = value; }, () => PlantNumber));
            AddLayoutItem(builder, 4, "LoadDate", "Load Date:", "loaddate-caption", CaptionPosition.Horizontal, 6,
                b => AddDateEdit(b, LoadDate, value => { LoadDate = value; }, () => LoadDate));
            AddLayoutItem(builder, 5, "RefreshTimer", "Database Auto-Refresh Timer (Seconds):", "refreshtimer-caption", CaptionPosition.Horizontal, 12,
                b => AddMaskedInput(b, RegExRefreshTmr, RefreshTimer, value => { RefreshTimer = value; }, () => RefreshTimer));
            // Switches are not wrapped in layout items; they take sequences 6 and 7 directly in
            // the tab's sequence space, between the layout items.
            AddCheckBox(builder, 6, "checkbox-switch-enablefinishedorders", CheckType.Switch, EnableFinishedOrderPull,
                value => { EnableFinishedOrderPull = value; }, () => EnableFinishedOrderPull, "Display Finished Orders:");
            AddCheckBox(builder, 7, "checkbox-switch-enableminimumcutoffdate", CheckType.Switch, EnableMinimumCutoffDate,
                value => { EnableMinimumCutoffDate = value; }, () => EnableMinimumCutoffDate, "Enable Minimum Cutoff Date:");
            AddLayoutItem(builder, 8, "MinimumCutoffDate", "Minimum Cutoff Date:", "minimumcutoffdate-caption", CaptionPosition.Horizontal, 12,
                b => AddDateEdit(b, MinimumCutoffDate, value => { MinimumCutoffDate = value; }, () => MinimumCutoffDate));
        }

        private void BuildComponentsTab(RenderTreeBuilder builder) {
            AddLayoutItem(builder, 0, "IOIPAddress", "I/O IP Address:", "ioipaddress-caption", CaptionPosition.Horizontal, 12,
                b => AddMaskedInput(b, RegExIP, IOIPAddress, value => { IOIPAddress = value; }, () => IOIPAddress));
            AddCheckBox(builder, 1, "checkbox-switch-enableio", CheckType.Switch, EnableIO,
                value => { EnableIO = value; }, () => EnableIO, "Enable Stack Light");
            AddLayoutItem(builder, 2, "ReaderIPAddress", "Reader IP Address:", "readeripaddress-caption", CaptionPosition.Horizontal, 12,
                b => AddMaskedInput(b, RegExIP, ReaderIPAddress, value => { ReaderIPAddress = value; }, () => ReaderIPAddress));
            // Column headings are placed before the four antenna rows so they sit above the power
            // and sensitivity editors each row adds.
            builder.AddMarkupContent(3, "<label for=\"lblAntenna1Title\" class=\"popup-tab-antenna-power-title\" b-uh4ya6p2im>Power (dBm)</label>");
            builder.AddMarkupContent(4, "<label for=\"lblAntenna1Title\" class=\"popup-tab-antenna-sens-title\" b-uh4ya6p2im>Sensitivity (dBm)</label>");
            // Each antenna passes its three values with their setter and getter lambdas; regions 5
            // through 8 keep the four rows distinct when the tree is diffed.
            AddAntenna(builder, 5, 1,
                Antenna1Enabled, value => { Antenna1Enabled = value; }, () => Antenna1Enabled,
                Antenna1Power, value => { Antenna1Power = value; }, () => Antenna1Power,
                Antenna1Sens, value => { Antenna1Sens = value; }, () => Antenna1Sens);
            AddAntenna(builder, 6, 2,
                Antenna2Enabled, value => { Antenna2Enabled = value; }, () => Antenna2Enabled,
                Antenna2Power, value => { Antenna2Power = value; }, () => Antenna2Power,
                Antenna2Sens, value => { Antenna2Sens = value; }, () => Antenna2Sens);
            AddAntenna(builder, 7, 3,
                Antenna3Enabled, value => { Antenna3Enabled = value; }, () => Antenna3Enabled,
                Antenna3Power, value => { Antenna3Power = value; }, () => Antenna3Power,
                Antenna3Sens, value => { Antenna3Sens = value; }, () => Antenna3Sens);
            AddAntenna(builder, 8, 4,
                Antenna4Enabled, value => { Antenna4Enabled = value; }, () => Antenna4Enabled,
                Antenna4Power, value => { Antenna4Power = value; }, () => Antenna4Power,
                Antenna4Sens, value => { Antenna4Sens = value; }, () => Antenna4Sens);
        }

        /// <summary>
        /// A nested form layout applies caption alignment to the password items only; the items at
        /// 0 and 5 have no field and no content and serve as section titles.
        /// </summary>
        private void BuildSecurityTab(RenderTreeBuilder builder) {
            builder.OpenComponent<DxFormLayout>(0);
            builder.AddAttribute(1, "CssClass", "popup-tab-security");
            builder.AddAttribute(2, "ItemCaptionAlignment", ItemCaptionAlignment.All);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(layout => {
                AddLayoutItem(layout, 0, null, "Options Password", "options-password-title", CaptionPosition.Vertical, 12, null);
                AddLayoutItem(layout, 1, "CurrentPassword", "Current Password:", "current-password-caption", CaptionPosition.Vertical, 8,
                    b => AddPasswordBox(b, "current-password", CurrentPassword, value => { CurrentPassword = value; }, () => CurrentPassword));
                AddLayoutItem(layout, 2, "NewPassword", "New Password:", "new-password-caption", CaptionPosition.Vertical, 8,
                    b => AddPasswordBox(b, "new-password", NewPassword, value => { NewPassword = value; }, () => NewPassword));
                AddLayoutItem(layout, 3, "ReenterNewPassword", "Re-enter New Password:", "reenter-new-password-caption", CaptionPosition.Vertical, 8,
                    b => AddPasswordBox(b, "reenter-new-password", ReenterNewPassword, value => { ReenterNewPassword = value; }, () => ReenterNewPassword));
                // The button runs SetOptionsPassword, which reads the three fields the boxes above
                // write on every keystroke.
                AddSetPasswordButton(layout, 4, SetOptionsPassword);
                AddLayoutItem(layout, 5, null, "Mark Complete Password", "mark-complete-password-title", CaptionPosition.Vertical, 12, null);
                // Reuses the CSS classes of the options password boxes; only the bound fields and
                // the button's handler differ.
                AddLayoutItem(layout, 6, "CurrentMarkCompletePassword", "Current Password:", "current-password-caption", CaptionPosition.Vertical, 8,
                    b => AddPasswordBox(b, "current-password", CurrentMarkCompletePassword, value => { CurrentMarkCompletePassword = value; }, () => CurrentMarkCompletePassword));
                AddLayoutItem(layout, 7, "NewMarkCompletePassword", "New Password:", "new-password-caption", CaptionPosition.Vertical, 8,
                    b => AddPasswordBox(b, "new-password", NewMarkCompletePassword, value => { NewMarkCompletePassword = value; }, () => NewMarkCompletePassword));
                AddLayoutItem(layout, 8, "ReenterNewMarkCompletePassword", "Re-enter New Password:", "reenter-new-password-caption", CaptionPosition.Vertical, 8,
                    b => AddPasswordBox(b, "reenter-new-password", ReenterNewMarkCompletePassword, value => { ReenterNewMarkCompletePassword = value; }, () => ReenterNewMarkCompletePassword));
                AddSetPasswordButton(layout, 9, SetMarkCompletePassword);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps one tab page in a region at the caller's sequence so several calls inside one
        /// fragment each get their own sequence space.
        /// </summary>
        private static void AddTabPage(RenderTreeBuilder builder, int sequence, string caption, string cssClass, RenderFragment content) {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxFormLayoutTabPage>(0);
            builder.AddAttribute(1, "Caption", caption);
            builder.AddAttribute(2, "CssClass", cssClass);
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Null arguments leave out the matching attribute, so DevExpress defaults apply. For
        /// example, the antenna rows pass null caption, caption class and position, and set only
        /// Field and ColSpanMd.
        /// </summary>
        private static void AddLayoutItem(RenderTreeBuilder builder, int sequence, string field, string caption, string captionCssClass, CaptionPosition? captionPosition, int colSpanMd, RenderFragment content) {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxFormLayoutItem>(0);
            if (field != null) {
                builder.AddAttribute(1, "Field", field);
            }
            if (caption != null) {
                builder.AddAttribute(2, "Caption", caption);
            }
            if (captionCssClass != null) {
                builder.AddAttribute(3, "CaptionCssClass", captionCssClass);
            }
            if (captionPosition.HasValue) {
                builder.AddAttribute(4, "CaptionPosition", captionPosition.Value);
            }
            builder.AddAttribute(5, "ColSpanMd", colSpanMd);
            if (content != null) {
                // DxFormLayoutItem takes a templated child; the context argument is ignored and
                // the same fragment is returned for it.
                builder.AddAttribute(6, "ChildContent", (RenderFragment<object>)(context => content));
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Regular-expression mask mode refuses input that cannot match the mask while typing;
        /// OnInput pushes each keystroke through setValue instead of waiting for focus to leave.
        /// </summary>
        private void AddMaskedInput(RenderTreeBuilder builder, string mask, string value, Action<string> setValue, Expression<Func<string>> valueExpression) {
            builder.OpenComponent<DxMaskedInput<string>>(0);
            builder.AddAttribute(1, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            builder.AddAttribute(2, "BindValueMode", BindValueMode.OnInput);
            builder.AddAttribute(3, "Mask", mask);
            builder.AddAttribute(4, "MaskMode", MaskMode.RegEx);
            builder.AddAttribute(5, "CssClass", "cw-320");
            builder.AddAttribute(6, "Value", value);
            // Creating the callback with this as receiver re-renders the component after the
            // setter runs, so the new value flows back into the editor as Value.
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            // Tells the editor which property it is bound to, which Blazor editors use to identify
            // the field.
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Same pattern as the masked input for DateTime values, using the date editor's parameter
        /// names Date, DateChanged and DateExpression.
        /// </summary>
        private void AddDateEdit(RenderTreeBuilder builder, DateTime value, Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression) {
            builder.OpenComponent<DxDateEdit<DateTime>>(0);
            builder.AddAttribute(1, "CssClass", "cw-320");
            builder.AddAttribute(2, "Date", value);
            builder.AddAttribute(3, "DateChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(4, "DateExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens a region at the caller's sequence because checkboxes are placed both directly in
        /// tab content and inside antenna rows; the label is the child content, shown on the left.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, string cssClass, CheckType checkType, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression, string label) {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxCheckBox<bool>>(0);
            builder.AddAttribute(1, "CssClass", cssClass);
            builder.AddAttribute(2, "CheckType", checkType);
            builder.AddAttribute(3, "LabelPosition", LabelPosition.Left);
            builder.AddAttribute(4, "Alignment", CheckBoxContentAlignment.SpaceBetween);
            builder.AddAttribute(5, "Checked", value);
            builder.AddAttribute(6, "CheckedChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(7, "CheckedExpression", valueExpression);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, label)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Numeric editor limited to minValue through maxValue, stepping by increment; with OnInput
        /// every change is written back immediately through setValue.
        /// </summary>
        private void AddSpinEdit(RenderTreeBuilder builder, decimal increment, decimal minValue, decimal maxValue, string cssClass, decimal value, Action<decimal> setValue, Expression<Func<decimal>> valueExpression) {
            builder.OpenComponent<DxSpinEdit<decimal>>(0);
            builder.AddAttribute(1, "BindValueMode", BindValueMode.OnInput);
            builder.AddAttribute(2, "Increment", increment);
            builder.AddAttribute(3, "MinValue", minValue);
            builder.AddAttribute(4, "MaxValue", maxValue);
            builder.AddAttribute(5, "CssClass", cssClass);
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// One antenna row: a nested layout holding title markup, an enabled checkbox and two spin
        /// editors with fixed ranges, all built from the passed values and callbacks.
        /// </summary>
        private void AddAntenna(RenderTreeBuilder builder, int sequence, int number,
            bool enabled, Action<bool> setEnabled, Expression<Func<bool>> enabledExpression,
            decimal power, Action<decimal> setPower, Expression<Func<decimal>> powerExpression,
            decimal sens, Action<decimal> setSens, Expression<Func<decimal>> sensExpression) {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxFormLayout>(0);
            builder.AddAttribute(1, "CssClass", $"popup-tab-antenna-{number}");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout => {
                layout.AddMarkupContent(0, $"<label for=\"lblAntenna{number}Title\" class=\"popup-tab-antenna-{number}-title\" b-uh4ya6p2im>Antenna {number}:</label>");
                AddCheckBox(layout, 1, $"popup-tab-antenna-{number}-enabled", CheckType.CheckBox, enabled, setEnabled, enabledExpression, "Enabled");
                AddLayoutItem(layout, 2, $"Antenna{number}Power", null, null, null, 2,
                    b => AddSpinEdit(b, 0.1M, 10M, 32M, $"antenna-{number}-power", power, setPower, powerExpression));
                AddLayoutItem(layout, 3, $"Antenna{number}Sens", null, null, null, 2,
                    b => AddSpinEdit(b, 1M, -80M, -30M, $"antenna-{number}-sens", sens, setSens, sensExpression));
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Password mode masks the typed characters; OnInput writes each keystroke to the bound
        /// field, so the handlers see the current text without waiting for a blur.
        /// </summary>
        private static void AddPasswordBox(RenderTreeBuilder builder, string cssClass, string value, Action<string> setValue, Expression<Func<string>> valueExpression) {
            builder.OpenComponent<DxTextBox>(0);
            builder.AddAttribute(1, "BindValueMode", BindValueMode.OnInput);
            builder.AddAttribute(2, "Password", true);
            builder.AddAttribute(3, "CssClass", cssClass);
            builder.AddAttribute(4, "Text", value);
            builder.AddAttribute(5, "TextChanged", EventCallback.Factory.Create(builder, setValue));
            builder.AddAttribute(6, "TextExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Created with this as receiver, so the component re-renders after the async handler
        /// completes, showing cleared inputs or new warning text.
        /// </summary>
        private void AddSetPasswordButton(RenderTreeBuilder builder, int sequence, Func<Task> onClick) {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxButton>(0);
            builder.AddAttribute(1, "RenderStyle", ButtonRenderStyle.Primary);
            builder.AddAttribute(2, "Text", "Set New Password");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(4, "CssClass", "set-password-settings");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        // METHODS
        protected override async Task OnInitializedAsync() {
            // Copies each option into its editor field: the plant number and refresh timer become
            // strings for the masked inputs, and the antenna readings are converted to decimal for
            // the spin editors.
            try {
                CoreEndpointName = appOptions.Value.CoreEndPointName;
                PrinterRFIDIPAddress = appOptions.Value.PrinterRFIDIPAddress;
                PrinterRunnerIPAddress = appOptions.Value.PrinterRunnerIPAddress;
                PlantNumber = appOptions.Value.PlantNumber.ToString();
                LoadDate = appOptions.Value.LoadDate;
                // Formatting with the invariant culture keeps the comparison independent of the
                // server's locale; when the stored date equals this fixed value, the editor starts
                // at the current local time instead.
                if (LoadDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) == "01/01/2025") {
                    LoadDate = DateTime.Now;
                }
                
                RefreshTimer = appOptions.Value.RefreshTimer.ToString();
                EnableFinishedOrderPull = appOptions.Value.EnableFinishedOrderPull;
                EnableMinimumCutoffDate = appOptions.Value.EnableMinimumCutoffDate;
                MinimumCutoffDate = appOptions.Value.MinimumCutoffDate;

                IOIPAddress = appOptions.Value.IOIPAddress;
                EnableIO = appOptions.Value.EnableIO;
                ReaderIPAddress = appOptions.Value.ImpinjReaderAddress;
                Antenna1Enabled = appOptions.Value.Ant1Enabled;
                Antenna2Enabled = appOptions.Value.Ant2Enabled;
                Antenna3Enabled = appOptions.Value.Ant3Enabled;
                Antenna4Enabled = appOptions.Value.Ant4Enabled;
                Antenna1Power = Convert.ToDecimal(appOptions.Value.Ant1TxPower_dBm);
                Antenna2Power = Convert.ToDecimal(appOptions.Value.Ant2TxPower_dBm);
                Antenna3Power = Convert.ToDecimal(appOptions.Value.Ant3TxPower_dBm);
                Antenna4Power = Convert.ToDecimal(appOptions.Value.Ant4TxPower_dBm);
                Antenna1Sens = Convert.ToDecimal(appOptions.Value.Ant1RxSens_dBm);
                Antenna2Sens = Convert.ToDecimal(appOptions.Value.Ant2RxSens_dBm);
                Antenna3Sens = Convert.ToDecimal(appOptions.Value.Ant3RxSens_dBm);
                Antenna4Sens = Convert.ToDecimal(appOptions.Value.Ant4RxSens_dBm);

                // Requests a re-render so the editors display the loaded values.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex) {
                // A failure while reading options is only written to the console: fields assigned
                // before it keep the loaded values, and the rest keep their declared defaults.
                Console.WriteLine(ex.Message);
            }
        }

        private async Task SetOptionsPassword() {
            try {
                //ENCRYPT THE CURRENT PASSWORD & CHECK IF IT MATCHES THE ENCRYPTED STORED PASSWORD
                string encCurrPass = Security.EncryptStringSHA256(CurrentPassword);
                // The stored value is a hash, so the entered password is hashed the same way and
                // compared as a string; a wrong entry yields a different hash and the "Invalid
                // password!" popup.
                if (encCurrPass == appOptions.Value.InstalledResourceCode) {
                    // Exact, case-sensitive comparison; two empty fields also count as matching.
                    if (NewPassword == ReenterNewPassword) {
                        //FIRST, ADD THE INFORMATION TO THE APPSETTINGS FILE
                        IConfigurationRoot configuration = new ConfigurationBuilder()
                            .SetBasePath(Directory.GetCurrentDirectory())
                            .AddJsonFile("appsettings.json", optional: false, reloadOnChange: false)
                            .Build();
                        // Reads the settings file as raw text from the current working directory
                        // and edits it as JSON, so every other key is kept. If AppOptions is
                        // absent, the indexer yields null, the assignment throws, and the catch
                        // below runs.
                        var getJSON = System.IO.File.ReadAllText(Directory.GetCurrentDirectory() + "/appsettings.json");
                        var resultsJSON = JObject.Parse(getJSON);
                        resultsJSON["AppOptions"]["InstalledResourceCode"] = Security.EncryptStringSHA256(NewPassword);
                        // Replaces the whole file with the edited document; the in-memory hash is
                        // updated only after this write returns, so a failed write leaves it
                        // unchanged.
                        System.IO.File.WriteAllText(Directory.GetCurrentDirectory() + "/appsettings.json", resultsJSON.ToString());
                        appOptions.Value.InstalledResourceCode = Security.EncryptStringSHA256(NewPassword);

                        //NOW SET THE VALUES TO EMPTY
                        CurrentPassword = "";
                        // All three boxes are cleared together, and only on this success path.
                        NewPassword = "";
                        ReenterNewPassword = "";
                    }
                    else {
                        warningHeader = "Security";
                        warningBody = "Passwords do not match!";
                        // On a mismatch the three inputs stay as typed, so the user can correct
                        // them.
                        await popupWarningRef.ShowAsync();
                    }
                }
                else {
                    warningHeader = "Security";
                    warningBody = "Invalid password!";
                    await popupWarningRef.ShowAsync();
                }
            }
            catch (Exception ex) {
                // File, JSON or popup errors end here; the exception message is shown to the user
                // after the "Password not saved!" prefix.
                Console.WriteLine(ex.Message);
                warningHeader = "Security";
                warningBody = "Password not saved! " + ex.Message;
                await popupWarningRef.ShowAsync();
            }
        }

        /// <summary>
        /// Same flow as SetOptionsPassword, but for the second password: stored under
        /// InstalledResourceCode2 and bound to the mark-complete fields.
        /// </summary>
        private async Task SetMarkCompletePassword() {
            try {
                //ENCRYPT THE CURRENT PASSWORD & CHECK IF IT MATCHES THE ENCRYPTED STORED PASSWORD
                string encCurrPass = Security.EncryptStringSHA256(CurrentMarkCompletePassword);
                if (encCurrPass == appOptions.Value.InstalledResourceCode2) {
                    if (NewMarkCompletePassword == ReenterNewMarkCompletePassword) {
                        //FIRST, ADD THE INFORMATION TO THE APPSETTINGS FILE
                        IConfigurationRoot configuration = new ConfigurationBuilder()
                            .SetBasePath(Directory.GetCurrentDirectory())
                            .AddJsonFile("appsettings.json", optional: false, reloadOnChange: false)
                            .Build();
                        var getJSON = System.IO.File.ReadAllText(Directory.GetCurrentDirectory() + "/appsettings.json");
                        var resultsJSON = JObject.Parse(getJSON);
                        // Only InstalledResourceCode2 is changed; the options password key is
                        // written back exactly as it was read.
                        resultsJSON["AppOptions"]["InstalledResourceCode2"] = Security.EncryptStringSHA256(NewMarkCompletePassword);
                        System.IO.File.WriteAllText(Directory.GetCurrentDirectory() + "/appsettings.json", resultsJSON.ToString());
                        appOptions.Value.InstalledResourceCode2 = Security.EncryptStringSHA256(NewMarkCompletePassword);

                        //NOW SET THE VALUES TO EMPTY
                        CurrentMarkCompletePassword = "";
                        NewMarkCompletePassword = "";
                        ReenterNewMarkCompletePassword = "";
                    }
                    else {
                        warningHeader = "Security";
                        warningBody = "Passwords do not match!";
                        await popupWarningRef.ShowAsync();
                    }
                }
                else {
                    warningHeader = "Security";
                    warningBody = "Invalid password!";
                    await popupWarningRef.ShowAsync();
                }
            }
            catch (Exception ex) {
                // Reports errors the same way as the options password handler, through the console
                // and the shared popup.
                Console.WriteLine(ex.Message);
                warningHeader = "Security";
                warningBody = "Password not saved! " + ex.Message;
                await popupWarningRef.ShowAsync();
            }
        }
    }
}
