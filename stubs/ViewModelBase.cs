// Replaces the maker's Axis.UI.Mvvm library, which is not in this repository: only the members
// that src calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Axis.UI.Mvvm {
    /// <summary>
    /// Stores property values by property name and raises PropertyChanged for them.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnLoaded() { }

        public virtual void OnUnloaded() { }

        /// <summary>   The value stored for the property, or its type's default until set. </summary>
        protected T Property<T>(Expression<Func<T>> property) {
            object value;
            return values.TryGetValue(NameOf(property), out value) ? (T)value : default(T);
        }

        /// <summary>   Stores the value and raises PropertyChanged when it differs from the stored one. </summary>
        protected void Property<T>(Expression<Func<T>> property, T value) {
            if (EqualityComparer<T>.Default.Equals(Property(property), value)) {
                return;
            }
            values[NameOf(property)] = value;
            OnPropertiesChanged(property);
        }

        protected void OnPropertiesChanged(params LambdaExpression[] properties) {
            foreach (var property in properties) {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(NameOf(property)));
            }
        }

        /// <summary>   The name of the property that a lambda such as () => Width reads. </summary>
        private static string NameOf(LambdaExpression property) {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
