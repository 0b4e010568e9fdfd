/*
 * Shows a popup listing recent tag reads, built in code through the render tree rather than
 * markup. When the component initializes, it copies SharedShippingItem.Last30Observations into
 * TagReadRecord rows, sorts them by time and selects the first one. Rendering nests a DevExpress
 * form layout, a tab strip, one tab page, a single-select list box and its two columns, each
 * passed to the next as a ChildContent fragment. The tab index and the selected record are stored
 * in component state so that they persist across re-renders.
 */
using DevExpress.Blazor;
using ElnoNo.ShippingMgr.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElnoNo.ShippingMgr.Pages
{
    public class PopupLastTags : ComponentBase
    {
        /// <summary>
        /// Filled by the element reference capture on the outer div during rendering.
        /// </summary>
        ElementReference popupTarget;
        int TabIndex { get; set; }
        public IEnumerable<TagReadRecord> TagData { get; set; }
        TagReadRecord Value { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed constants for each source position, so Blazor's diffing
            // can match frames between renders.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "popup-lasttags");
            builder.AddAttribute(2, "b-zasnxh9ybl");
            builder.AddElementReferenceCapture(3, reference => popupTarget = reference);
            builder.OpenComponent<DxFormLayout>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildTabPages);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildTabPages(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxFormLayoutTabPages>(6);
            builder.AddAttribute(7, "CssClass", "popup-tab");
            builder.AddAttribute(8, "ActiveTabIndex", TabIndex);
            // The callback writes the new index back into TabIndex, so the next render passes the
            // tab the user chose.
            builder.AddAttribute(9, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, index => TabIndex = index));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildTabPage);
            builder.CloseComponent();
        }

        private void BuildTabPage(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxFormLayoutTabPage>(11);
            builder.AddAttribute(12, "Caption", "Last 30 Tag Reads");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildListBox);
            builder.CloseComponent();
        }

        private void BuildListBox(RenderTreeBuilder builder)
        {
            // Both type arguments are TagReadRecord, so the selected value is the row object
            // itself and not one of its fields.
            builder.OpenComponent<DxListBox<TagReadRecord, TagReadRecord>>(14);
            builder.AddAttribute(15, "Data", TagData);
            builder.AddAttribute(16, "SelectionMode", ListBoxSelectionMode.Single);
            builder.AddAttribute(17, "CssClass", "tab-listbox");
            builder.AddAttribute(18, "Value", Value);
            // ValueChanged and ValueExpression together form a two-way binding on Value, so the
            // selection survives re-renders.
            builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<TagReadRecord>(this, record => Value = record));
            builder.AddAttribute(20, "ValueExpression", (Expression<Func<TagReadRecord>>)(() => Value));
            builder.AddAttribute(21, "Columns", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because the columns depend on no instance state, only on property names of
        /// TagReadRecord.
        /// </summary>
        private static void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxListEditorColumn>(22);
            builder.AddAttribute(23, "FieldName", "EPC");
            builder.AddAttribute(24, "Caption", "EPC #");
            builder.AddAttribute(25, "Width", "50%");
            builder.CloseComponent();
            builder.OpenComponent<DxListEditorColumn>(27);
            builder.AddAttribute(28, "FieldName", "Timestamp");
            builder.AddAttribute(29, "Caption", "Timestamp");
            builder.AddAttribute(30, "Width", "50%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {

                List<TagReadRecord> _rec = new List<TagReadRecord>();
                TagReadRecord trr;
                // Build the last 30 list ...
                foreach (var ob in SharedShippingItem.Last30Observations)
                {
                    trr = new TagReadRecord();
                    trr.EPC = ob.EPCData;
                    trr.Timestamp = ob.ObservationTime;
                    _rec.Add(trr);
                }
                // Sorting is ascending, so reads at 10:05, 10:01 and 10:03 are listed as 10:01,
                // 10:03, 10:05, and 10:01 becomes the selection.
                TagData = _rec.OrderBy(x => x.Timestamp).ToList();
                // With no observations, Value is null and nothing is selected.
                Value = TagData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // A failure is only written to the console, so TagData keeps whatever it held
                // before.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// These are set by dependency injection when the component is created.
        /// </summary>
        [Inject] private IOptionsSnapshot<AppOptions> appOptions { get; set; }
        [Inject] private PlantOrderService PlantOrderService { get; set; }

    }
}
