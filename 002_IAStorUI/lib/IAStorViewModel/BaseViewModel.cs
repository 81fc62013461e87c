using System;
using System.ComponentModel;
using System.Windows.Input;

namespace IAStorViewModel
{
	/// <summary>
	/// The base of every view model: property change notification and initialization.
	/// </summary>
	public class BaseViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Loads the view model's data; false when it cannot be used.
		/// </summary>
		public virtual bool InitializeViewModel()
		{
			return true;
		}
	}

	/// <summary>
	/// A command that runs a delegate, enabled while another says so.
	/// </summary>
	public class RelayCommand : ICommand
	{
		readonly Action<object> mExecute;
		readonly Predicate<object> mCanExecute;

		public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
		{
			mExecute = execute ?? throw new ArgumentNullException(nameof(execute));
			mCanExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return mCanExecute == null || mCanExecute(parameter);
		}

		public void Execute(object parameter)
		{
			mExecute(parameter);
		}

		public void RaiseCanExecuteChanged()
		{
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The helper that the console's pages and dialogs share.
	/// </summary>
	public sealed class UIHelper
	{
		UIHelper() { }

		public static UIHelper TheHelper { get; } = new UIHelper();
	}
}
