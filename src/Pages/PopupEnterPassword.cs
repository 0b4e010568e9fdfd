/*
 * Builds the password popup by hand with RenderTreeBuilder: a div holding a DevExpress form layout
 * with one masked text box. TextChanged keeps the Password property in step with the box. Each
 * key-up copies the current value into SharedPassword.EnteredPassword, where other code can read
 * it.
 */
using System;
using System.Linq.Expressions;
using System.Timers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using DevExpress.Blazor;
using ElnoNo.ShippingMgr.Data;

namespace ElnoNo.ShippingMgr.Pages
{
    public partial class PopupEnterPassword : ComponentBase
    {

        private int TabIndex { get; set; }


        string Password { get; set; } = "";

        /// <summary>
        /// Sequence numbers must stay the same for each position across renders so Blazor can diff
        /// them. The nested fragments write to their own builders, each with its own numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "popup-enter-password");
            builder.OpenComponent<DxFormLayout>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<DxFormLayoutItem>(5);
                layoutBuilder.AddAttribute(6, "Field", "Password");
                layoutBuilder.AddAttribute(7, "Caption", "Password:");
                layoutBuilder.AddAttribute(8, "CaptionCssClass", "entered-password-caption");
                layoutBuilder.AddAttribute(9, "CaptionPosition", CaptionPosition.Vertical);
                layoutBuilder.AddAttribute(10, "ColSpanMd", 12);
                layoutBuilder.AddAttribute(11, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
                {
                    itemBuilder.OpenComponent<DxTextBox>(12);
                    itemBuilder.AddAttribute(13, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                    // OnInput makes the box raise TextChanged while the user types, rather than
                    // only when it loses focus.
                    itemBuilder.AddAttribute(14, "BindValueMode", BindValueMode.OnInput);
                    itemBuilder.AddAttribute(15, "Password", true);
                    itemBuilder.AddAttribute(16, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, () => SavePassword()));
                    itemBuilder.AddAttribute(17, "CssClass", "entered-password");
                    itemBuilder.AddAttribute(18, "Text", Password);
                    // Text and TextChanged together form a two-way binding: the lambda stores each
                    // new value, and the next render passes it back through Text.
                    itemBuilder.AddAttribute(19, "TextChanged", EventCallback.Factory.Create<string>(this, (string value) => { Password = value; }));
                    // TextExpression tells the editor which property it is bound to.
                    itemBuilder.AddAttribute(20, "TextExpression", (Expression<Func<string>>)(() => Password));
                    itemBuilder.CloseComponent();
                }));
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void SavePassword()
        {
            try
            {
                // Copies the current value into SharedPassword, where other code reads it.
                SharedPassword.EnteredPassword = Password;
            }
            catch (Exception err)
            {
                // Failures are written only to the console, not to the application logger.
                Console.WriteLine(err.Message);
            }
        }
    }
}
