// Stand-in for the UI framework's dialog page bases (Keysight.XFramework.Presentation.DialogPageViewModelEx):
// a page of a dialog over shared view data; the dialog opens, selects, leaves and closes it.
namespace Keysight.XFramework.Presentation
{
    using Keysight.SA.Data;
    using Keysight.XFramework.Common;

    public class DialogPageViewModelEx<T> : ViewModelBase, IDialogPage where T : class, IViewData
    {
        public DialogPageViewModelEx(T model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            ViewData = model;
            if (GetType() == typeof(DialogPageViewModelEx<T>))
            {
                Initialize();
            }
        }

        public T ViewData { get; private set; }

        /// <summary>The data dictionary of the view data.</summary>
        public IDataDictionary Data
        {
            get { return ViewData == null ? null : ViewData.Data; }
        }

        /// <summary>The dialog that shows this page (the nearest dialog above it).</summary>
        public DialogViewModelBase Dialog
        {
            get { return GetAncestor<DialogViewModelBase>(); }
        }

        /// <summary>Makes <paramref name="page"/> the current page of this page's dialog.</summary>
        public void SwitchPage(IViewModel page)
        {
            DialogViewModelBase dialog = Dialog;
            if (dialog != null)
            {
                dialog.SwitchPage(page);
            }
        }

        /// <summary>The dialog is about to show this page for the first time since it opened.</summary>
        public virtual void Opening()
        {
        }

        /// <summary>The page has become the current page.</summary>
        protected virtual void Selected()
        {
        }

        /// <summary>Another page was asked for: the base leaves this page. An override may ask first and call the base later.</summary>
        public virtual void LeavePage()
        {
            DialogViewModelBase dialog = Dialog;
            if (dialog != null)
            {
                dialog.CompletePageSwitch();
            }
        }

        /// <summary>The dialog closes with <paramref name="result"/>.</summary>
        public virtual void Closing(DialogButtons result)
        {
        }

        void IDialogPage.OnSelected()
        {
            Selected();
        }

        internal override void ActivateChild(ViewModelBase child, ViewModelActivationInfo info)
        {
            DialogViewModelBase dialog = Dialog;
            if (dialog == null)
            {
                base.ActivateChild(child, info);
                return;
            }
            dialog.ActivateChild(child, info);
        }
    }

    public class DialogPageViewModelEx : DialogPageViewModelEx<IViewDataEx>
    {
        public DialogPageViewModelEx(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(DialogPageViewModelEx))
            {
                Initialize();
            }
        }
    }
}
