// Stand-in for DevExpress Blazor: DxGridLayoutRow and DxGridLayoutColumn, which give their DxGridLayout a row height or a column width.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor
{
    /// <summary>A row of a DxGridLayout.</summary>
    public class DxGridLayoutRow : ComponentBase, IDisposable
    {
        [CascadingParameter] private DxGridLayout Layout { get; set; }

        /// <summary>CSS height of the row (auto when not given).</summary>
        [Parameter] public string Height { get; set; }

        protected override void OnInitialized() => Layout?.Add(this);

        /// <summary>Leaves the layout.</summary>
        public void Dispose() => Layout?.Remove(this);
    }

    /// <summary>A column of a DxGridLayout.</summary>
    public class DxGridLayoutColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] private DxGridLayout Layout { get; set; }

        /// <summary>CSS width of the column (1fr when not given).</summary>
        [Parameter] public string Width { get; set; }

        protected override void OnInitialized() => Layout?.Add(this);

        /// <summary>Leaves the layout.</summary>
        public void Dispose() => Layout?.Remove(this);
    }
}
