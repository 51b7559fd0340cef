/*
 * Modal dialog model that shows a fixed title and please-wait text while applications pre-load;
 * setting Message raises a change notification so a bound view refreshes.
 */
namespace Xsa.Presentation.Host
{
	using Keysight.XFramework.Common;
	using Keysight.XFramework.Presentation;

    [ViewAttribute(typeof(MessageBoardView))]
	internal class MessageBoardViewModel : DialogViewModelBase
	{
		private string _message;

		public MessageBoardViewModel(ServiceContext serviceContext) 
            : base(serviceContext)
		{
			// Only the exact class initializes here; a subclass must call Initialize itself.
			if (this.GetType() == typeof(MessageBoardViewModel))
			{
				this.Initialize();
			}
		}

		protected void Initialize()
		{
			base.Initialize();

			IsModal = true;
			Name.Value = "Pre-loading Applications ...";
			Message = "Loading Applications please wait ....";
		}

		public string Message 
		{ 
			get { return _message; }
			set
			{
				_message = value;
				this.NotifyOfPropertyChange("Message");
			}
		}

		public bool IsModal { get; set; }
	}
}
