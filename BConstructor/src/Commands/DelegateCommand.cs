using System;
using System.Windows.Input;

namespace BConstructor.Commands
{
    /// <summary>
    /// Делегируемая команда может содержать делегаты, обрабатывающие вызовы методов Execute и CanExecute
    /// </summary>
    /// <example>
    ///  DelegateCommand.Execute
    ///  DelegateCommand.CanExecute
    /// </example>
    public sealed class DelegateCommand : ICommand
    {
        #region Delegate

        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        #endregion

        #region Constructor

        /// <summary>
        /// Итицилизирует новый экземпляр DelegateCommand
        /// </summary>
        /// <param name="execute">Execute делегат</param>
        /// <param name="canExecute">CanExecute делегат</param>
        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            // Execute is required; only canExecute may be null.
            if (execute == null)
            {
                throw new ArgumentNullException();
            }

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Проверяет можно ли выполнить команду
        /// </summary>
        /// <param name="parameter">Аргумент для передачи делегату</param>
        /// <returns>Можно ли выврлнить команду</returns>
        public bool CanExecute(object parameter)
        {
            // With no canExecute delegate the command is always enabled.
            return (_canExecute == null) || _canExecute(parameter);
        }

        /// <summary>
        /// Выполняет команду
        /// </summary>
        /// <param name="parameter">Аргумент для передачи делегату</param>
        public void Execute(object parameter)
        {
            // Execute checks CanExecute itself, so a direct call while disabled does nothing
            // instead of running the delegate.
            if (!CanExecute(parameter))
            {
                return;
            }

            _execute(parameter);
        }

        /// <summary>
        /// Обработчик события наступления возможности выполнения команды
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Поднимает возможность выполнения команды,
        /// утилизирует обработчиков ассоциированных с событием CanExecuteChanged
        /// </summary>
        public void RiseCanExecuteChanged()
        {
            // Copying the event to a local means a handler removed on another thread between the
            // null check and the call cannot cause a null dereference.
            var handler = CanExecuteChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
