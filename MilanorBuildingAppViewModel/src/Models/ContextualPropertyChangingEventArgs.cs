/*
 * Event args that carry a property's before and after values along with its name. A handler can
 * cast the args to the matching generic type to read both values.
 */
using System.ComponentModel;

namespace Milanor.Building.App.ViewModel.Models
{
	public class ContextualPropertyChangingEventArgs<T> : PropertyChangingEventArgs
	{
		public T CurrentValue { get; }
		public T NewValue { get; }

		public ContextualPropertyChangingEventArgs(string propertyName, T currentValue, T newValue) : base(propertyName)
		{
			this.CurrentValue = currentValue;
			this.NewValue = newValue;
		}
	}

	public class ContextualPropertyChangedEventArgs<T> : PropertyChangedEventArgs
	{
		public T PreviousValue { get; }
		public T NewValue { get; }

		public ContextualPropertyChangedEventArgs(string propertyName, T previousValue, T newValue) : base(propertyName)
		{
			this.PreviousValue = previousValue;
			this.NewValue = newValue;
		}
	}
}
