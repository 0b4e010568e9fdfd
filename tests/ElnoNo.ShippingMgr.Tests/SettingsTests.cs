/*
 * Checks the settings dialog behind its password, with the reader and IO devices started. Opening
 * it with the right password takes the devices offline. Save writes the changed options to the
 * settings file and Cancel leaves the file as it was, and both bring the devices back. The
 * Security tab changes the password only when the current one is right and both new entries match,
 * and it stores the new password's SHA-256 as InstalledResourceCode.
 */
using System.Security.Cryptography;
using System.Text;
using Bunit;

namespace ElnoNo.ShippingMgr.Tests
{
    /// <summary>
    /// Jobs 8 and 9: the settings behind their password, and changing the passwords.
    /// </summary>
    public class SettingsTests : PageTest
    {
        public SettingsTests() : base(new[] { "reader", "io" }) { }

        /// <summary>Opens the settings with a password; true when the options opened.</summary>
        private static bool OpenSettings(IRenderedComponent<Pages.Index> page, string password)
        {
            page.Find(".shipping-button-settings").Click();
            EnterPassword(page, password);
            // Either the options popup or an error modal appears, and the result tells which one,
            // so callers can assert either case.
            page.WaitForAssertion(() => Assert.True(page.FindAll(".popup-options").Count + page.FindAll(".dxbl-modal").Count > 0), Wait);
            return page.FindAll(".popup-options").Count > 0;
        }

        /// <summary>
        /// Gives the same lowercase hex as Security.EncryptStringSHA256, so it can be compared with
        /// the stored password hash.
        /// </summary>
        private static string Sha256(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        [Fact]
        public void TheRightPasswordStopsTheDevicesAndSaveWritesTheOptionsAndRestartsThem()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            page.WaitForAssertion(() => Assert.Contains("Connected", page.Find(".shipping-reader-status").TextContent), Wait);

            // A wrong password shows the error instead of the options, and clicking the modal
            // dismisses it.
            Assert.False(OpenSettings(page, "wrong"));
            Assert.Contains("Invalid Password!", page.Find(".dxbl-popup").TextContent);
            page.Find(".dxbl-modal").Click();

            Assert.True(OpenSettings(page, "shipping"));
            // The reader light reads Offline right away, but the IO device disconnects in the
            // background, hence the wait.
            Assert.Equal("Offline", page.Find(".shipping-reader-status").TextContent.Trim());
            page.WaitForAssertion(() => Assert.False(Devices["io"].IsConnected), Wait);
            Assert.StartsWith("Settings - v", page.Find(".dxbl-window .dxbl-popup-title").TextContent);
            Assert.Equal("127.0.0.1", page.Find("[data-field=CoreEndpointName] input").GetAttribute("value"));
            Assert.Equal("12", page.Find("[data-field=PlantNumber] input").GetAttribute("value"));

            // The plant is changed to 7, and a second options dialog is rendered before saving;
            // this must not stop the first dialog from saving or restarting the devices.
            page.Find("[data-field=PlantNumber] input").Input("7");
            // Another session opens its options meanwhile.
            Context.Render<Pages.PopupOptions>();
            Button(page, "Save").Click();

            // Save writes the new plant number to the settings file and then brings the reader and
            // the IO device back.
            page.WaitForAssertion(() => Assert.Equal(7, (int)TestPaths.ReadSettings()["AppOptions"]["PlantNumber"]), Wait);
            page.WaitForAssertion(() => Assert.Contains("Connected", page.Find(".shipping-reader-status").TextContent), Wait);
            page.WaitForAssertion(() => Assert.True(Devices["io"].IsConnected), Wait);
        }

        [Fact]
        public void CancelRestartsTheDevicesUnchanged()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            // The file text is kept to prove below that Cancel wrote nothing.
            string settings = File.ReadAllText(TestPaths.Settings);

            Assert.True(OpenSettings(page, "shipping"));
            Button(page, "Cancel").Click();

            page.WaitForAssertion(() => Assert.Contains("Connected", page.Find(".shipping-reader-status").TextContent), Wait);
            page.WaitForAssertion(() => Assert.True(Devices["io"].IsConnected), Wait);
            Assert.Equal(settings, File.ReadAllText(TestPaths.Settings));
        }

        [Fact]
        public void ANewPasswordNeedsTheCurrentOneAndTwoMatchingEntries()
        {
            IRenderedComponent<Pages.Index> page = RenderWithList();
            Assert.True(OpenSettings(page, "shipping"));
            page.FindAll(".dxbl-tab").Single(x => x.TextContent == "Security").Click();
            page.WaitForElement(".current-password input", Wait);

            // Fills the current, new and re-entered password fields and presses set.
            void SetPassword(string current, string first, string second)
            {
                page.FindAll(".current-password input")[0].Input(current);
                page.FindAll(".new-password input")[0].Input(first);
                page.FindAll(".reenter-new-password input")[0].Input(second);
                page.FindAll(".set-password-settings")[0].Click();
            }

            SetPassword("wrong", "dock2", "dock2");
            page.WaitForAssertion(() => Assert.Contains("Invalid password!", page.Find(".dxbl-popup").TextContent), Wait);
            page.Find(".dxbl-modal").Click();
            SetPassword("shipping", "dock2", "dock3");
            page.WaitForAssertion(() => Assert.Contains("Passwords do not match!", page.Find(".dxbl-popup").TextContent), Wait);
            page.Find(".dxbl-modal").Click();
            // After the wrong current password and the mismatched entries, the stored hash still
            // belongs to the old password.
            Assert.Equal(Sha256("shipping"), TestPaths.ReadSettings()["AppOptions"]["InstalledResourceCode"].ToString());

            SetPassword("shipping", "dock2", "dock2");
            page.WaitForAssertion(() => Assert.Equal(Sha256("dock2"), TestPaths.ReadSettings()["AppOptions"]["InstalledResourceCode"].ToString()), Wait);

            Button(page, "Cancel").Click();
            page.WaitForAssertion(() => Assert.Empty(page.FindAll(".popup-options")), Wait);
            // Once the change is made, the old password no longer opens the settings and the new
            // one does.
            Assert.False(OpenSettings(page, "shipping"));
            page.Find(".dxbl-modal").Click();
            Assert.True(OpenSettings(page, "dock2"));
        }
    }
}
