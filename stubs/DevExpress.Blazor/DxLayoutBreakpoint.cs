// Stand-in for DevExpress Blazor: DxLayoutBreakpoint, which learns the browser window's width through a JS module.
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace DevExpress.Blazor
{
    /// <summary>Reports through IsActive whether the browser window is within DeviceSize.</summary>
    public class DxLayoutBreakpoint : ComponentBase, IAsyncDisposable
    {
        private DotNetObjectReference<DxLayoutBreakpoint> selfRef;
        private IJSObjectReference module;

        [Inject] private IJSRuntime JS { get; set; }

        #region Parameters
        /// <summary>The size class watched (XSmall: under 576 px wide).</summary>
        [Parameter] public DeviceSize DeviceSize { get; set; }

        /// <summary>Whether the window is within DeviceSize.</summary>
        [Parameter] public bool IsActive { get; set; }

        /// <summary>Raised when IsActive changes.</summary>
        [Parameter] public EventCallback<bool> IsActiveChanged { get; set; }
        #endregion

        #region Width
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender)
            {
                return;
            }
            try
            {
                selfRef = DotNetObjectReference.Create(this);
                module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/DevExpress.Blazor/dx-blazor.js");
                if (module != null)
                {
                    await OnWidthChanged(await module.InvokeAsync<int>("watchWidth", selfRef));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>Called by the JS module with the window's width in px; 0 (unknown) changes nothing.</summary>
        [JSInvokable]
        public async Task OnWidthChanged(int width)
        {
            bool active = width < 576; // DeviceSize.XSmall
            if (width <= 0 || active == IsActive)
            {
                return;
            }
            IsActive = active;
            await IsActiveChanged.InvokeAsync(active);
        }
        #endregion

        /// <summary>Releases the JS module.</summary>
        public async ValueTask DisposeAsync()
        {
            try
            {
                if (module != null)
                {
                    await module.DisposeAsync();
                }
            }
            catch (Exception)
            {
                // the circuit is gone
            }
            selfRef?.Dispose();
        }
    }
}
