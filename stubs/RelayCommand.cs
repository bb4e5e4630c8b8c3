// Replaces the maker's Axis.UI.Mvvm library, which is not in this repository: only the members
// that src calls.
using System;
using System.Windows.Input;

namespace Axis.UI.Mvvm {
    public interface IRelayCommand : ICommand {
    }

    public class RelayCommand : IRelayCommand {
        private readonly Action<object> execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action<object> execute) {
            this.execute = execute;
        }

        public RelayCommand(Action execute, Func<bool> canExecute) {
            this.execute = parameter => execute();
            this.canExecute = canExecute;
        }

        /// <summary>   WPF asks CanExecute again after input. </summary>
        public event EventHandler CanExecuteChanged {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) {
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter) {
            execute(parameter);
        }
    }
}
