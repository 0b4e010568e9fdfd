// Stand-in for DevExpress Blazor: reports the browser window's width to DxLayoutBreakpoint.
export function watchWidth(dotnet) {
    const report = () => dotnet.invokeMethodAsync('OnWidthChanged', window.innerWidth)
        .catch(() => window.removeEventListener('resize', report));
    window.addEventListener('resize', report);
    return window.innerWidth;
}
