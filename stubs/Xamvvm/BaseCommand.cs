// Stand-in for Xamvvm's BaseCommand and BaseCommand<T>: commands made from an action or a task,
// always executable; FromAction with an untyped lambda converts to the BaseCommand<T> it is given to.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamvvm
{
    public class BaseCommand<T> : ICommand
    {
        readonly Func<T, Task> execute;

        public BaseCommand(Func<T, Task> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter) => await execute((T)parameter);

        public static implicit operator BaseCommand<T>(BaseCommand command) => new BaseCommand<T>(x => command.execute(x));
    }

    public class BaseCommand : BaseCommand<object>
    {
        public BaseCommand(Func<object, Task> execute) : base(execute)
        {
        }

        public static BaseCommand FromAction(Action<dynamic> execute) => new BaseCommand(x => { execute(x); return Task.CompletedTask; });

        public static BaseCommand<T> FromAction<T>(Action<T> execute) => new BaseCommand<T>(x => { execute(x); return Task.CompletedTask; });

        public static BaseCommand<T> FromTask<T>(Func<T, Task> execute) => new BaseCommand<T>(execute);
    }
}
