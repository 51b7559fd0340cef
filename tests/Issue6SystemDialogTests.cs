/*
 * Tests the system dialog as the test host builds it. They check which settings pages it holds for
 * each product family, and how its Undo and Redo actions track the shared undo manager until the
 * dialog is disposed. They also check that a setting changed on a page opened from it reaches the
 * system data service. The constructor registers the instrument core services, so the undo
 * manager, the data service and the licence state used by each test come from the shared service
 * provider.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Linq;

    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Utils;
    using Keysight.SA.InstConfInterfaces;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;
    using Xunit;

    /// <summary>The System dialog, built as UxaHostViewModel builds it.</summary>
    public class Issue6SystemDialogTests
    {
        public Issue6SystemDialogTests()
        {
            // xUnit builds a new instance of the class for every test, so this registration runs
            // before each one.
            InstrumentCore.RegisterServices();
        }

        private static UxaSystemDialogViewModel CreateDialog()
        {
            return new TestHost().CreateSystemDialog();
        }

        [Theory]
        [InlineData(ProductFamilyEnum.UXG, "MainSystem IOConfig UserInterface PowerOn RestoreDefaults Licensing")]
        [InlineData(ProductFamilyEnum.MSA, "MainSystem IOConfig UserInterface RestoreDefaults Alignments Licensing")]
        [InlineData(ProductFamilyEnum.X_Series, "MainSystem IOConfig UserInterface PowerOn RestoreDefaults Alignments Licensing Security Diagnostics Service")]
        public void Dialog_holds_the_pages_of_the_product_family(ProductFamilyEnum family, string pages)
        {
            // Set before the dialog is created so that its page list is built for this family.
            LicenseUtil.InstrumentProductFamily = family;

            var dialog = CreateDialog();

            // Each page's type name loses its "PanelViewModel" suffix, so
            // UserInterfacePanelViewModel reads as "UserInterface". The names are joined by spaces
            // in the dialog's page order.
            Assert.Equal(pages, string.Join(" ", dialog.Pages.Select(p => p.GetType().Name.Replace("PanelViewModel", ""))));
        }

        [Fact]
        public void Undo_and_redo_follow_the_undo_manager_until_the_dialog_is_disposed()
        {
            var manager = InstrumentServiceProvider.GetService<IUndoRedoManager>();
            var dialog = CreateDialog();
            var undo = (LocalActionValue)dialog.Values["Undo"];
            var redo = (LocalActionValue)dialog.Values["Redo"];
            Assert.True(undo.IsReadOnly);
            Assert.True(redo.IsReadOnly);

            int changes = 0;
            // The first lambda gives the description that becomes the Undo tooltip. The second is
            // the change itself.
            manager.TransactChange(() => "Span 1 GHz", () => changes++);
            Assert.False(undo.IsReadOnly);
            Assert.Equal("Span 1 GHz", undo.ToolTip);
            Assert.True(redo.IsReadOnly);

            undo.Execute();
            Assert.False(manager.CanUndo);
            Assert.True(undo.IsReadOnly);
            Assert.False(redo.IsReadOnly);
            Assert.Equal("Span 1 GHz", redo.ToolTip);

            redo.Execute();
            Assert.True(manager.CanUndo);
            Assert.False(undo.IsReadOnly);

            // After Dispose the actions still run through the manager but stop refreshing their
            // state. Undo empties the undo stack here, yet the Undo action stays enabled.
            dialog.Dispose();
            undo.Execute();
            Assert.True(manager.CanRedo);
            Assert.False(undo.IsReadOnly);
        }

        [Fact]
        public void A_setting_changed_on_a_page_opened_from_the_dialog_reaches_the_data_dictionary()
        {
            var dialog = CreateDialog();
            var page = TestHost.OpenPage<UserInterfacePanelViewModel>(dialog);

            ((BooleanParamValue)page.Values["SystemAnnotations"]).Value = false;

            // Opening the page through the test host also makes it the dialog's current page.
            Assert.Same(page, dialog.CurrentPage);
            Assert.Equal(false, InstrumentServiceProvider.GetService<ISystemDataService>()["SystemAnnotations"].Value);
        }
    }
}
