/*
 * Builds the shipping page as a seven-column grid. The first row holds plant and load-date inputs,
 * a read-only truckload count, the last-refresh time and three buttons. The second row shows the
 * last tag read, the third holds a pager and a paged grid of shipping cards, and the fourth shows
 * coloured status labels for the core, reader, printers, scanner and IO. Input goes back to the
 * page through event callbacks such as UpdatePlantNum, UpdateLoadDate, RefreshDBPull and the card
 * handlers. The card grid is worked out again on every render from ShippingItems, ActivePageIndex
 * and the layout info for the current page.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ElnoNo.ShippingMgr.Pages
{
    public partial class Index
    {
        /// <summary>
        /// Writes every layout item into the caller's builder in a fixed order, placing each
        /// DxGridLayoutItem's Template at the Row and Column given, both counted from 0. The
        /// integer passed to each Open and Add call is the sequence number the renderer uses to
        /// match frames between renders. Numbers must stay fixed for a given position in the tree,
        /// so a new item needs its own new numbers rather than shifting existing ones.
        /// </summary>
        private void BuildLayoutItems(RenderTreeBuilder __builder)
        {
            // Row 0, column 0 holds the plant code entry. The box shows PlantValue, but each
            // change goes to UpdatePlantNum instead of being assigned to PlantValue here, so
            // storing the new text is left to that method.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(43);
            __builder.AddAttribute(44, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(45, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(46, "CssClass", "shipping-plant");
            __builder.AddAttribute(47, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The empty-valued attribute inside this markup ties the element to the page's
                // isolated stylesheet. The same attribute is added to every element below and has
                // to stay for the scoped styles to apply.
                __builder2.AddMarkupContent(48, "<label class=\"shipping-plant-label\" b-3flxy79i9g>\r\n                        Plant\r\n                    </label>\r\n                    ");
                __builder2.OpenComponent<DevExpress.Blazor.DxTextBox>(49);
                __builder2.AddAttribute(50, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(PlantValue));
                __builder2.AddAttribute(51, "CssClass", "shipping-plant-text");
                // maxlength is passed as a plain attribute with the value "3", meant to cap the
                // plant code at three characters.
                __builder2.AddAttribute(52, "maxlength", "3");
                // The callback is created with this page as receiver, so the page re-renders after
                // UpdatePlantNum returns and the box is drawn again from PlantValue.
                __builder2.AddAttribute(53, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, (string newValue) => UpdatePlantNum(newValue)));
                __builder2.CloseComponent();
            }
            ));
            // Each OpenComponent must be matched by a CloseComponent before the next sibling
            // opens. The Template lambda above is not run here; it runs later, when the grid item
            // renders its content.
            __builder.CloseComponent();
            __builder.AddMarkupContent(54, "\r\n            ");
            // Row 0, column 1 holds the load-date editor.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(55);
            __builder.AddAttribute(56, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(57, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
            __builder.AddAttribute(58, "CssClass", "shipping-loaddate");
            __builder.AddAttribute(59, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(60, "<label class=\"shipping-loaddate-label\" b-3flxy79i9g>\r\n                        Load Date\r\n                    </label>\r\n                    ");
                // Goes through TypeInference.CreateDxDateEdit_0 with DateTime as the type
                // argument, so the editor is a DxDateEdit<DateTime>. LoadDateValue is passed as
                // its Value, "M/d/yyyy" shows month and day without leading zeros and a four-digit
                // year, and each picked date is sent to UpdateLoadDate.
                __Blazor.ElnoNo.ShippingMgr.Pages.Index.TypeInference.CreateDxDateEdit_0<DateTime>(__builder2, 61, 62, 
                                  LoadDateValue
                , 63, "M/d/yyyy", 64, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DateTime>(this, (DateTime newValue) => UpdateLoadDate(newValue)), 65, "shipping-loaddate-text");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(66, "\r\n             ");
            // Row 0, column 2 holds the truckload count. The box is read-only, so the two-way
            // binding of TruckloadsValue through TextChanged only matters if the control itself
            // raises a change. TextExpression names TruckloadsValue as the bound field.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(67);
            __builder.AddAttribute(68, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(69, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
            __builder.AddAttribute(70, "CssClass", "shipping-truckloads");
            __builder.AddAttribute(71, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(72, "<label class=\"shipping-truckloads-label\" b-3flxy79i9g>\r\n                         Truckloads\r\n                     </label>\r\n                    ");
                __builder2.OpenComponent<DevExpress.Blazor.DxTextBox>(73);
                // InputCssClass targets the inner input element, unlike the CssClass used on the
                // plant box, so the truckload styles apply to the input rather than the wrapper.
                __builder2.AddAttribute(74, "InputCssClass", "shipping-truckloads-text");
                __builder2.AddAttribute(75, "ReadOnly", true);
                __builder2.AddAttribute(76, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TruckloadsValue));
                __builder2.AddAttribute(77, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => TruckloadsValue = __value, TruckloadsValue)));
                __builder2.AddAttribute(78, "TextExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => TruckloadsValue));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(79, "\r\n             ");
            // Row 0, column 3 shows a fixed caption above a second label whose content is
            // RefreshDate.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(80);
            __builder.AddAttribute(81, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(82, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(83, "CssClass", "shipping-refresh");
            __builder.AddAttribute(84, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(85, "<label for=\"lblRefreshTitle\" class=\"shipping-refresh-title\" b-3flxy79i9g>\r\n                         Last Refreshed...\r\n                     </label>\r\n                     ");
                __builder2.OpenElement(86, "label");
                __builder2.AddAttribute(87, "for", "lblRefreshDate");
                __builder2.AddAttribute(88, "class", "shipping-refresh-date");
                __builder2.AddAttribute(89, "b-3flxy79i9g");
                // RefreshDate is read again on every render, so the label shows whatever value it
                // holds at the latest render.
                __builder2.AddContent(90, 
                       RefreshDate
                );
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(91, "\r\n             ");
            // Row 0, columns 4 to 6 each hold one primary button. REFRESH calls RefreshDBPull,
            // Settings calls OpenEnterPassword and EXIT Program calls CloseApp. None of the three
            // handlers receives the mouse event arguments.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(92);
            __builder.AddAttribute(93, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(94, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
            __builder.AddAttribute(95, "CssClass", "shipping-background");
            __builder.AddAttribute(96, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DevExpress.Blazor.DxButton>(97);
                __builder2.AddAttribute(98, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                __builder2.AddAttribute(99, "Text", "REFRESH");
                // The click callback is created with this page as receiver, so the page re-renders
                // once the handler's work completes and shows any state it changed. The Settings
                // and EXIT buttons below work the same way.
                __builder2.AddAttribute(100, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RefreshDBPull()));
                __builder2.AddAttribute(101, "CssClass", "shipping-button-refresh");
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(102, "\r\n            ");
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(103);
            __builder.AddAttribute(104, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(105, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
            __builder.AddAttribute(106, "CssClass", "shipping-background");
            __builder.AddAttribute(107, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DevExpress.Blazor.DxButton>(108);
                __builder2.AddAttribute(109, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                __builder2.AddAttribute(110, "Text", "Settings");
                __builder2.AddAttribute(111, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OpenEnterPassword()));
                __builder2.AddAttribute(112, "CssClass", "shipping-button-settings");
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(113, "\r\n             ");
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(114);
            __builder.AddAttribute(115, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(116, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
            __builder.AddAttribute(117, "CssClass", "shipping-background");
            __builder.AddAttribute(118, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DevExpress.Blazor.DxButton>(119);
                __builder2.AddAttribute(120, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                __builder2.AddAttribute(121, "Text", "EXIT Program");
                __builder2.AddAttribute(122, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (__e) => CloseApp()));
                __builder2.AddAttribute(123, "CssClass", "shipping-button-exit");
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(124, "\r\n            ");
            // Row 1, column 0 holds only the caption for the last tag read.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(125);
            __builder.AddAttribute(126, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
            __builder.AddAttribute(127, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(128, "CssClass", "shipping-last-label");
            __builder.AddAttribute(129, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(130, "<label for=\"lblLastTagRead\" class=\"shipping-last-label-text-title\" b-3flxy79i9g>\r\n                        Last Tag Read:\r\n                    </label>");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(131, "\r\n            ");
            // Row 1 continues at column 1 with a span of 6, so the text box reaches column 6 and
            // fills the rest of the seven-column row (1 + 6 = 7).
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(132);
            __builder.AddAttribute(133, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
            __builder.AddAttribute(134, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
            __builder.AddAttribute(135, "ColumnSpan", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
            __builder.AddAttribute(136, "CssClass", "shipping-last-label");
            __builder.AddAttribute(137, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DevExpress.Blazor.DxTextBox>(138);
                // Clicking the read-only box calls ShowLastTagReads. It is attached as a plain
                // Func<Task>, not through EventCallback.Factory like the other handlers here.
                __builder2.AddAttribute(139, "onclick", new Func<Task>(() => ShowLastTagReads()));
                __builder2.AddAttribute(140, "InputCssClass", "shipping-last-label-text");
                __builder2.AddAttribute(141, "ReadOnly", true);
                __builder2.AddAttribute(142, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LastTagText));
                // LastTagText is bound both ways and named by TextExpression, but since the box is
                // read-only, the text shown follows whatever the page assigns to LastTagText.
                __builder2.AddAttribute(143, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => LastTagText = __value, LastTagText)));
                __builder2.AddAttribute(144, "TextExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => LastTagText));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(145, "\r\n            ");
            // Row 2 starts at column 0 and spans all 7 columns to hold the paged card area. Its
            // template renders a breakpoint first, then a wrapper div with the pager and, when
            // items exist, the card grid.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(146);
            __builder.AddAttribute(147, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
            __builder.AddAttribute(148, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(149, "ColumnSpan", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(7));
            __builder.AddAttribute(150, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // While the viewport matches the XSmall size, the breakpoint reports it through
                // IsActiveChanged into IsXSmallScreen. That flag adds the expand link and compact
                // mode to every card, so a change of screen size re-renders the cards in the other
                // form.
                __builder2.OpenComponent<DevExpress.Blazor.DxLayoutBreakpoint>(151);
                __builder2.AddAttribute(152, "DeviceSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.DeviceSize>(DevExpress.Blazor.DeviceSize.XSmall));
                __builder2.AddAttribute(153, "IsActive", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsXSmallScreen));
                __builder2.AddAttribute(154, "IsActiveChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsXSmallScreen = __value, IsXSmallScreen)));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(155, "\r\n                     ");
                __builder2.OpenElement(156, "div");
                __builder2.AddAttribute(157, "class", "h-100 w-100 ps-2 pt-2 shipping-card-view-wrapper");
                __builder2.AddAttribute(158, "b-3flxy79i9g");
                // The pager binds ActivePageIndex both ways. Picking a page stores the new index,
                // and the re-render then takes the cards for that page. PageCount sets how many
                // pages are offered.
                __builder2.OpenComponent<DevExpress.Blazor.DxPager>(159);
                __builder2.AddAttribute(160, "CssClass", "mb-2");
                __builder2.AddAttribute(161, "ActivePageIndex", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(ActivePageIndex));
                __builder2.AddAttribute(162, "ActivePageIndexChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActivePageIndex = __value, ActivePageIndex)));
                __builder2.AddAttribute(162, "PageCount", PageCount);
                __builder2.CloseComponent();
                     // When ShippingItems is null, only the pager is drawn. The wrapper div is
                     // still closed after this block, so open and close calls stay balanced either
                     // way.
                     if (ShippingItems != null)
                    {
                        // layoutInfo is computed once per render of this template and captured by
                        // the Rows, Columns and Items fragments below. All three therefore use the
                        // same row, column and item counts.
                        var layoutInfo = GetCurrentPageLayoutInfo();
                __builder2.OpenElement(163, "div");
                __builder2.AddAttribute(164, "class", "shipping-card-view-container");
                __builder2.AddAttribute(165, "b-3flxy79i9g");
                __builder2.OpenElement(166, "div");
                __builder2.AddAttribute(167, "class", "pe-2 pb-2");
                __builder2.AddAttribute(168, "b-3flxy79i9g");
                __builder2.OpenComponent<DevExpress.Blazor.DxGridLayout>(169);
                __builder2.AddAttribute(170, "ColumnSpacing", "0.5rem");
                __builder2.AddAttribute(171, "RowSpacing", "0.5rem");
                // Adds one row definition for each of layoutInfo.RowCount rows. Each comes from
                // CreateLayoutRow, which takes no argument, so every row gets the same definition.
                __builder2.AddAttribute(172, "Rows", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                             for (var i = 0; i < layoutInfo.RowCount; i++)
                            {
                    __builder3.AddContent(173, 
                                 CreateLayoutRow()
                    );
                            }
                }
                ));
                __builder2.AddAttribute(174, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                             // Adds one column definition for each of layoutInfo.ColumnCount
                             // columns, each given an equal share of the width.
                             for (var i = 0; i < layoutInfo.ColumnCount; i++)
                            {
                    __builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutColumn>(175);
                                             // The width is 100 divided by ColumnCount, written
                                             // with no decimals plus a percent sign. Invariant
                                             // formatting makes the text the same under any server
                                             // culture. For 3 columns, 33.33 becomes "33%"; for 4,
                                             // it becomes "25%".
                                             var width = 100f / layoutInfo.ColumnCount;
                    __builder3.AddAttribute(176, "Width", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(width.ToString("F0", NumberFormatInfo.InvariantInfo) + "%"));
                    __builder3.CloseComponent();
                            }
                }
                ));
                __builder2.AddAttribute(177, "Items", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                                // The first card on the page sits at PageLayoutInfo.PageSize *
                                // ActivePageIndex; a page size of 12 on page index 2, for example,
                                // starts at item 24. ShippingItems has to hold at least startIndex
                                // + layoutInfo.ItemCount entries for every lookup below to land
                                // inside the list.
                                var startIndex = ElnoNo.ShippingMgr.Data.PageLayoutInfo.PageSize * ActivePageIndex;

                                for (var i = 0; i < layoutInfo.ItemCount; i++)
                                {
                                    // card is declared inside the loop body, so each pass gets its
                                    // own variable. Every lambda below (expand, details, drop,
                                    // popup close and Back) therefore acts on its own card rather
                                    // than on the last one.
                                    var card = ShippingItems[startIndex + i];
                    // Items fill the grid row by row: the row is i / ColumnCount and the column is
                    // i % ColumnCount. With 3 columns, i = 4 lands in row 1, column 1, and i = 6
                    // starts row 2 at column 0.
                    __builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(178);
                    __builder3.AddAttribute(179, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(i / layoutInfo.ColumnCount));
                    __builder3.AddAttribute(180, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(i % layoutInfo.ColumnCount));
                    __builder3.AddAttribute(181, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(182, "div");
                        __builder4.AddAttribute(183, "class", "shipping-card");
                        __builder4.AddAttribute(184, "b-3flxy79i9g");
                        __builder4.OpenElement(185, "article");
                        __builder4.AddAttribute(186, "class", "shipping-card__content");
                        // The card's max-width comes from CreateCardMaxWidth for the current
                        // layout. The popup footer below builds its style from the same call, so
                        // both get the same limit.
                        __builder4.AddAttribute(187, "style", 
                          "max-width: " + CreateCardMaxWidth(layoutInfo)
                        );
                        __builder4.AddAttribute(188, "b-3flxy79i9g");
                                            // On extra-small screens each card gets an expand link
                                            // that calls ExpandCard for this card. preventDefault
                                            // stops the "#" href from navigating or jumping the
                                            // page when the link is clicked.
                                            if (IsXSmallScreen)
                                            {
                        __builder4.OpenElement(189, "a");
                        __builder4.AddAttribute(190, "class", "shipping-card__expand-btn");
                        __builder4.AddAttribute(191, "title", 
                                                      ExpandButtonTitle
                        );
                        __builder4.AddAttribute(192, "href", "#");
                        __builder4.AddAttribute(193, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ExpandCard(card)));
                        __builder4.AddAttribute(194, "onclick:preventDefault", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder4.AddAttribute(195, "b-3flxy79i9g");
                        __builder4.AddMarkupContent(196, "<i class=\"fa-solid fa-maximize fa-2x\" b-3flxy79i9g></i>");
                        __builder4.CloseElement();
                                            }
                        __builder4.AddMarkupContent(197, "\r\n                                        ");
                        // The inline card control receives the card, compact mode from
                        // IsXSmallScreen and the page's ChangeMode. It raises tag details, order
                        // details and drop back to page handlers bound to this card.
                        __builder4.OpenComponent<ElnoNo.ShippingMgr.Components.ShippingCardControl>(198);
                        __builder4.AddAttribute(199, "Card", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ElnoNo.ShippingMgr.Models.ShippingCard>(card));
                        __builder4.AddAttribute(200, "IsCompact", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsXSmallScreen));
                        __builder4.AddAttribute(201, "ChangeMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ChangeMode));
                        // These callbacks are created with this page as receiver, so the page
                        // re-renders after ShowTagDetails, ShowOrderDetails or DropCurrentLoad has
                        // run.
                        __builder4.AddAttribute(201, "OnTagDetails", EventCallback.Factory.Create(this, () => ShowTagDetails(card)));
                        __builder4.AddAttribute(201, "OnOrderDetails", EventCallback.Factory.Create(this, () => ShowOrderDetails(card)));
                        __builder4.AddAttribute(201, "OnDrop", EventCallback.Factory.Create(this, () => DropCurrentLoad(card)));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(202, "\r\n                                    ");
                        // Closing the article here makes the popup below a sibling of the card
                        // content inside the shipping-card div, not part of the article.
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(203, "\r\n                                ");
                        // Each card carries its own popup, shown while card.IsExpanded is true.
                        // VisibleChanged writes the new state back into card.IsExpanded, and
                        // Closed calls ResetCard, so closing the popup also resets the card.
                        __builder4.OpenComponent<DxPopup>(204);
                        __builder4.AddAttribute(205, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(card.IsExpanded));
                        __builder4.AddAttribute(206, "VisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => card.IsExpanded = __value, card.IsExpanded)));
                        __builder4.AddAttribute(207, "Closed", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<PopupClosedEventArgs>>(EventCallback.Factory.Create<PopupClosedEventArgs>(this, () => ResetCard(card))));
                        __builder4.AddAttribute(208, "BodyCssClass", "h-100");
                        // The close button, header, shadow and pin button are all switched off and
                        // the header height is forced to 0, which leaves the footer's Back button
                        // as the visible way out.
                        __builder4.AddAttribute(209, "ShowCloseButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder4.AddAttribute(210, "ShowHeader", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder4.AddAttribute(211, "ShowShadow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder4.AddAttribute(212, "ShowPinButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder4.AddAttribute(213, "CssClass", "shipping-card__popup");
                        __builder4.AddAttribute(214, "HeaderStyle", "height: 0");
                        __builder4.AddAttribute(215, "Order", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                        // Title is set to the card object itself; with the header switched off it
                        // is not displayed.
                        __builder4.AddAttribute(216, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(card));
                        // The popup body shows a second copy of the card control with IsCollapsed
                        // false and the same card, ChangeMode and handlers. Unlike the inline
                        // copy, it is not given the compact flag.
                        __builder4.AddAttribute(217, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(218, "article");
                            __builder5.AddAttribute(219, "class", "shipping-card__content shipping-card__content--no-wide");
                            __builder5.AddAttribute(220, "b-3flxy79i9g");
                            __builder5.AddMarkupContent(221, "\r\n                                            ");
                            __builder5.OpenComponent<ElnoNo.ShippingMgr.Components.ShippingCardControl>(222);
                            __builder5.AddAttribute(223, "IsCollapsed", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                            __builder5.AddAttribute(224, "Card", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ElnoNo.ShippingMgr.Models.ShippingCard>(card));
                            __builder5.AddAttribute(225, "ChangeMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ChangeMode));
                            __builder5.AddAttribute(225, "OnTagDetails", EventCallback.Factory.Create(this, () => ShowTagDetails(card)));
                            __builder5.AddAttribute(225, "OnOrderDetails", EventCallback.Factory.Create(this, () => ShowOrderDetails(card)));
                            __builder5.AddAttribute(225, "OnDrop", EventCallback.Factory.Create(this, () => DropCurrentLoad(card)));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(226, "\r\n                                        ");
                            __builder5.CloseElement();
                        }
                        ));
                        // The footer holds only the Back button, which calls ResetCard for this
                        // card directly.
                        __builder4.AddAttribute(227, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(228, "div");
                            __builder5.AddAttribute(229, "class", "shipping-card__footer");
                            __builder5.AddAttribute(230, "style", 
                                           "max-width: " + CreateCardMaxWidth(layoutInfo)
                            );
                            __builder5.AddAttribute(231, "b-3flxy79i9g");
                            __builder5.AddMarkupContent(232, "\r\n                                           ");
                            __builder5.OpenComponent<DxButton>(233);
                            __builder5.AddAttribute(234, "Text", "Back");
                            __builder5.AddAttribute(235, "CssClass", "shipping-card__btn");
                            __builder5.AddAttribute(236, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (__e) => ResetCard(card)));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(237, "\r\n                                      ");
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                                }
                }
                ));
                // Closes the inner grid layout, then the padding div and the card-view container,
                // in reverse order of opening.
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                    }
                // Closes the wrapper div opened before the pager; this runs whether or not the
                // card grid was drawn.
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(230, "\r\n            ");
            // Row 3 holds one status pair per column, 0 to 6. Each pair is a title label and a
            // value label that take their background from the same colour property, so one change
            // recolours both. This column shows the core status.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(231);
            __builder.AddAttribute(232, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(233, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(234, "CssClass", "shipping-core");
            __builder.AddAttribute(235, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(236, "label");
                __builder2.AddAttribute(237, "for", "lblCoreTitle");
                __builder2.AddAttribute(238, "class", "shipping-core-title");
                // The style is built by appending CoreColor to "background-color: ", so CoreColor
                // has to hold a CSS colour value for the background to apply.
                __builder2.AddAttribute(239, "style", "background-color: " + 
                                                                          CoreColor
                );
                __builder2.AddAttribute(240, "b-3flxy79i9g");
                __builder2.AddMarkupContent(241, "\r\n                        Core Status:\r\n                    ");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(242, "\r\n                    ");
                __builder2.OpenElement(243, "label");
                __builder2.AddAttribute(244, "for", "lblCoreStatus");
                __builder2.AddAttribute(245, "class", "shipping-core-status");
                __builder2.AddAttribute(246, "style", "background-color: " + 
                                                                                  CoreColor
                );
                __builder2.AddAttribute(247, "b-3flxy79i9g");
                // CoreStatus is written as the value label's content and read again on every
                // render.
                __builder2.AddContent(248, 
                                                                           CoreStatus
                );
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(249, "\r\n            ");
            // Column 1 shows the reader status pair coloured by ReaderColor.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(250);
            __builder.AddAttribute(251, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(252, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
            __builder.AddAttribute(253, "CssClass", "shipping-reader");
            __builder.AddAttribute(254, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(255, "label");
                __builder2.AddAttribute(256, "for", "lblReaderTitle");
                __builder2.AddAttribute(257, "class", "shipping-reader-title");
                __builder2.AddAttribute(258, "style", "background-color: " + 
                                                                            ReaderColor
                );
                __builder2.AddAttribute(259, "b-3flxy79i9g");
                __builder2.AddMarkupContent(260, "\r\n                        Reader Status:\r\n                    ");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(261, "\r\n                    ");
                __builder2.OpenElement(262, "label");
                __builder2.AddAttribute(263, "for", "lblReaderStatus");
                __builder2.AddAttribute(264, "class", "shipping-reader-status");
                __builder2.AddAttribute(265, "style", "background-color: " + 
                                                                                   ReaderColor
                );
                __builder2.AddAttribute(266, "b-3flxy79i9g");
                __builder2.AddContent(267, 
                                                                             ReaderStatus
                );
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(268, "\r\n            ");
            // Column 2 shows the reader activity pair coloured by ReaderActivityColor.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(269);
            __builder.AddAttribute(270, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(271, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
            __builder.AddAttribute(272, "CssClass", "shipping-reader-activity");
            __builder.AddAttribute(273, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(274, "label");
                __builder2.AddAttribute(275, "for", "lblReaderActivityTitle");
                __builder2.AddAttribute(276, "class", "shipping-reader-activity-title");
                __builder2.AddAttribute(277, "style", "background-color: " + 
                                                                                     ReaderActivityColor
                );
                __builder2.AddAttribute(278, "b-3flxy79i9g");
                __builder2.AddMarkupContent(279, "\r\n                        Reader Activity:\r\n                    ");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(280, "\r\n                    ");
                __builder2.OpenElement(281, "label");
                __builder2.AddAttribute(282, "for", "lblReaderActivityStatus");
                __builder2.AddAttribute(283, "class", "shipping-reader-activity-status");
                __builder2.AddAttribute(284, "style", "background-color: " + 
                                                                                            ReaderActivityColor
                );
                __builder2.AddAttribute(285, "b-3flxy79i9g");
                __builder2.AddContent(286, 
                                                                                       ReaderActivityStatus
                );
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(287, "\r\n            ");
            // Column 3 shows the RFID printer pair coloured by PrinterRFIDColor.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(288);
            __builder.AddAttribute(289, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(290, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(291, "CssClass", "shipping-printer-rfid");
            __builder.AddAttribute(292, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(293, "label");
                __builder2.AddAttribute(294, "for", "lblPrinterRFIDTitle");
                __builder2.AddAttribute(295, "class", "shipping-printer-rfid-title");
                __builder2.AddAttribute(296, "style", "background-color: " + 
                                                                              PrinterRFIDColor
                );
                __builder2.AddAttribute(297, "b-3flxy79i9g");
                __builder2.AddMarkupContent(298, "\r\n                        RFID Printer:\r\n                    ");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(299, "\r\n                    ");
                __builder2.OpenElement(300, "label");
                __builder2.AddAttribute(301, "for", "lblPrinterRFIDStatus");
                __builder2.AddAttribute(302, "class", "shipping-printer-rfid-status");
                __builder2.AddAttribute(303, "style", "background-color: " + 
                                                                                     PrinterRFIDColor
                );
                __builder2.AddAttribute(304, "b-3flxy79i9g");
                __builder2.AddContent(305, 
                                                                               PrinterRFIDStatus
                );
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(306, "\r\n            ");
            // Column 4 shows the runner printer pair coloured by PrinterRunnerColor.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(307);
            __builder.AddAttribute(308, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(309, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
            __builder.AddAttribute(310, "CssClass", "shipping-printer-runner");
            __builder.AddAttribute(311, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(312, "label");
                __builder2.AddAttribute(313, "for", "lblPrinterRunnerTitle");
                __builder2.AddAttribute(314, "class", "shipping-printer-runner-title");
                __builder2.AddAttribute(315, "style", "background-color: " + 
                                                                                   PrinterRunnerColor
                );
                __builder2.AddAttribute(316, "b-3flxy79i9g");
                __builder2.AddMarkupContent(317, "\r\n                        Runner Printer:\r\n                    ");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(318, "\r\n                    ");
                __builder2.OpenElement(319, "label");
                __builder2.AddAttribute(320, "for", "lblPrinterRunnerStatus");
                __builder2.AddAttribute(321, "class", "shipping-printer-runner-status");
                __builder2.AddAttribute(322, "style", "background-color: " + 
                                                                                          PrinterRunnerColor
                );
                __builder2.AddAttribute(323, "b-3flxy79i9g");
                __builder2.AddContent(324, 
                                                                                    PrinterRunnerStatus
                );
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(325, "\r\n            ");
            // Column 5 shows the scanner pair coloured by ScannerColor.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(326);
            __builder.AddAttribute(327, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(328, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
            __builder.AddAttribute(329, "CssClass", "shipping-scanner");
            __builder.AddAttribute(330, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(331, "label");
                __builder2.AddAttribute(332, "for", "lblScannerTitle");
                __builder2.AddAttribute(333, "class", "shipping-scanner-title");
                __builder2.AddAttribute(334, "style", "background-color: " + 
                                                                             ScannerColor
                );
                __builder2.AddAttribute(335, "b-3flxy79i9g");
                __builder2.AddMarkupContent(336, "\r\n                        Scanner Status:\r\n                    ");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(337, "\r\n                    ");
                __builder2.OpenElement(338, "label");
                __builder2.AddAttribute(339, "for", "lblScannerStatus");
                __builder2.AddAttribute(340, "class", "shipping-scanner-status");
                __builder2.AddAttribute(341, "style", "background-color: " + 
                                                                                    ScannerColor
                );
                __builder2.AddAttribute(342, "b-3flxy79i9g");
                __builder2.AddContent(343, 
                                                                              ScannerStatus
                );
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(344, "\r\n            ");
            // Column 6 shows the IO status pair, but only while appOptions.Value.EnableIO is true.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(345);
            __builder.AddAttribute(346, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(347, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
            __builder.AddAttribute(348, "CssClass", "shipping-io");
            // EnableIO is read again on every render of the page, so the pair's visibility follows
            // the current option value.
            __builder.AddAttribute(349, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                       appOptions.Value.EnableIO
            ));
            __builder.AddAttribute(350, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(351, "label");
                __builder2.AddAttribute(352, "for", "lblIOTitle");
                __builder2.AddAttribute(353, "class", "shipping-io-title");
                __builder2.AddAttribute(354, "style", "background-color: " + 
                                                                       IOColor
                );
                __builder2.AddAttribute(355, "b-3flxy79i9g");
                __builder2.AddMarkupContent(356, "\r\n                        IO Status:\r\n                    ");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(357, "\r\n                    ");
                __builder2.OpenElement(358, "label");
                __builder2.AddAttribute(359, "for", "lblIOStatus");
                __builder2.AddAttribute(360, "class", "shipping-io-status");
                __builder2.AddAttribute(361, "style", "background-color: " + 
                                                                            IOColor
                );
                __builder2.AddAttribute(362, "b-3flxy79i9g");
                __builder2.AddContent(363, 
                                                                     IOStatus
                );
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(364, "\r\n            ");
            // A second item in the same cell, row 3 column 6, is visible exactly when EnableIO is
            // false, so at most one of the two items is shown at a time. It has no template, so
            // the cell carries only the shipping-io styling instead of the IO labels.
            __builder.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(365);
            __builder.AddAttribute(366, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
            __builder.AddAttribute(367, "Column", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
            __builder.AddAttribute(368, "CssClass", "shipping-io");
            __builder.AddAttribute(369, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                       !appOptions.Value.EnableIO
            ));
            __builder.CloseComponent();
        }
    }
}
namespace __Blazor.ElnoNo.ShippingMgr.Pages.Index
{
    /// <summary>
    /// Holds a helper that fixes the type argument of the generic date editor, so the page can
    /// render it with an explicit value type.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens a DxDateEdit&lt;TValue&gt;, sets Value, DisplayFormat, ValueChanged and CssClass,
        /// each under the sequence number passed beside it, then closes the component. TValue must
        /// be a value type because Value is taken as Nullable&lt;TValue&gt;. The load-date field
        /// calls this with DateTime, so a DateTime argument converts implicitly to a non-null
        /// DateTime?.
        /// </summary>
        public static void CreateDxDateEdit_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Nullable<TValue> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg2, int __seq3, global::System.String __arg3)
            where TValue : struct
        {
        __builder.OpenComponent<global::DevExpress.Blazor.DxDateEdit<TValue>>(seq);
        __builder.AddAttribute(__seq0, "Value", __arg0);
        __builder.AddAttribute(__seq1, "DisplayFormat", __arg1);
        __builder.AddAttribute(__seq2, "ValueChanged", __arg2);
        __builder.AddAttribute(__seq3, "CssClass", __arg3);
        __builder.CloseComponent();
        }
    }
}
