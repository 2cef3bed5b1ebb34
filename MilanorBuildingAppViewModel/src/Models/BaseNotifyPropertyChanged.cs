/*
 * Base class for view-model objects that raise INotifyPropertyChanging and INotifyPropertyChanged.
 * New subscriptions pass through overridable hooks before they reach the private backing events.
 * Subclasses report changes through SetValue, which raises the changing event, stores the value,
 * then raises a changed event that carries the old and new values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Milanor.Building.App.ViewModel.Models
{
	public abstract class BaseNotifyPropertyChanged : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// A single shared instance with a null name, the usual signal that every property changed.
		/// It is reused, so no new object is created per call.
		/// </summary>
		private static readonly PropertyChangedEventArgs _AllPropertiesHaveChangedEventArgs = new PropertyChangedEventArgs(null);

		private event PropertyChangingEventHandler _PropertyChanging;
		public event PropertyChangingEventHandler PropertyChanging
		{
			// The delegate returned by the subscribe hook is the one stored. An override of the
			// unsubscribe hook must return that same delegate for the same handler, or removal
			// finds nothing to remove.
			add => _PropertyChanging += OnPropertyChangingSubscribe(value);
			remove => _PropertyChanging -= OnPropertyChangingUnsubscribe(value);
		}

		private event PropertyChangedEventHandler _PropertyChanged;
		public event PropertyChangedEventHandler PropertyChanged
		{
			add => _PropertyChanged += OnPropertyChangedSubscribe(value);
			remove => _PropertyChanged -= OnPropertyChangedUnsubscribe(value);
		}

		protected virtual PropertyChangedEventHandler OnPropertyChangedSubscribe(PropertyChangedEventHandler handler) => handler;
		protected virtual PropertyChangedEventHandler OnPropertyChangedUnsubscribe(PropertyChangedEventHandler handler) => handler;

		protected virtual PropertyChangingEventHandler OnPropertyChangingSubscribe(PropertyChangingEventHandler handler) => handler;
		protected virtual PropertyChangingEventHandler OnPropertyChangingUnsubscribe(PropertyChangingEventHandler handler) => handler;

		protected virtual void RaisePropertyChanged(PropertyChangedEventArgs eventArgs) => _PropertyChanged?.Invoke(this, eventArgs);

		protected virtual void NotifyPropertyHasChanged(string propertyName)
		{
			// Checking for subscribers first skips building event args when nobody listens.
			if (_PropertyChanged != null)
			{
				this.RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
			}
		}

		protected virtual void NotifyPropertyHasChanged<T>(string propertyName, T previousValue, T newValue)
		{
			if (_PropertyChanged != null)
			{
				this.RaisePropertyChanged(new ContextualPropertyChangedEventArgs<T>(propertyName, previousValue, newValue));
			}
		}

		protected virtual void NotifyAllPropertiesHaveChanged()
		{
			if (_PropertyChanged != null)
			{
				this.RaisePropertyChanged(_AllPropertiesHaveChangedEventArgs);
			}
		}

		protected virtual void NotifyPropertyIsChanging<T>(string propertyName, T currentValue, T newValue)
		{
			_PropertyChanging?.Invoke(this, new ContextualPropertyChangingEventArgs<T>(propertyName, currentValue, newValue));
		}

		/// <summary>
		/// Uses object.Equals, so null equals null and value types compare by value. Example:
		/// current 3, new 3 returns false and raises no events. Current 3, new 4 raises changing
		/// with 3 and 4, assigns 4, raises changed with 3 and 4, and returns true.
		/// </summary>
		protected virtual bool SetValue<T>(ref T currentValue, T newValue, [CallerMemberName]string propertyName = null)
		{
			T oldValue = currentValue;

			if (!object.Equals(oldValue, newValue))
			{
				this.NotifyPropertyIsChanging<T>(propertyName, oldValue, newValue);
				currentValue = newValue;
				this.NotifyPropertyHasChanged<T>(propertyName, oldValue, newValue);
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
