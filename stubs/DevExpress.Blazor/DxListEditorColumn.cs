// Stand-in for DevExpress Blazor: DxListEditorColumn, a column of a DxListBox.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor
{
    /// <summary>What a list editor column joins.</summary>
    internal interface IListColumnOwner
    {
        void Add(DxListEditorColumn column);

        void Remove(DxListEditorColumn column);
    }

    /// <summary>A column of a DxListBox: the item's FieldName property under Caption.</summary>
    public class DxListEditorColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] private IListColumnOwner Owner { get; set; }

        /// <summary>Name of the item property shown.</summary>
        [Parameter] public string FieldName { get; set; }

        /// <summary>The column header.</summary>
        [Parameter] public string Caption { get; set; }

        /// <summary>CSS width of the column.</summary>
        [Parameter] public string Width { get; set; }

        protected override void OnInitialized() => Owner?.Add(this);

        /// <summary>Leaves the list box.</summary>
        public void Dispose() => Owner?.Remove(this);
    }
}
