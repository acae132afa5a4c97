/*
 * Wraps a Xamarin.Forms Command so that each execution is first logged through NLog and sent as an
 * App Center Analytics event under a caller name, then passed to the inner command. Availability
 * checks and change notifications go straight through to the wrapped command.
 */
using System;
using System.Windows.Input;
using Microsoft.AppCenter.Analytics;
using NLog;
using Xamarin.Forms;

public class TraceableCommand : ICommand
{
	private readonly Command _command;
	private readonly string _callerName;
	private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

	/// <summary>
	/// Handlers attach to the inner command's event, so ChangeCanExecute on this wrapper reaches
	/// them.
	/// </summary>
	public event EventHandler CanExecuteChanged
	{
		add { _command.CanExecuteChanged += value; }
		remove { _command.CanExecuteChanged -= value; }
	}

	/// <summary>
	/// Traced under the name of the method given.
	/// </summary>
	public TraceableCommand(Action<object> execute) : this(execute, execute.Method.Name)
	{
	}

	public TraceableCommand(Action execute) : this(execute, execute.Method.Name)
	{
	}

	public TraceableCommand( Action<object> execute, string callerName)
	{
		_command = new Command(execute);
		_callerName = callerName;
	}
    
	public TraceableCommand(Action execute, string callerName)
	{
		_command = new Command(execute);
		_callerName = callerName;
	}
    
	public TraceableCommand(Action<object> execute, Func<object, bool> canExecute, string callerName)
	{
		_command = new Command(execute, canExecute);
		_callerName = callerName;
	}
    
	public TraceableCommand(Action execute, Func<bool> canExecute, string callerName)
	{
		_command = new Command(execute, canExecute);
		_callerName = callerName;
	}

	public bool CanExecute(object parameter) => _command.CanExecute(parameter);

	/// <summary>
	/// Logging and tracking happen before the inner command runs, so they are recorded even if it
	/// throws; no CanExecute check is made here first.
	/// </summary>
	public void Execute(object parameter)
	{
		Logger.Info("Execute " + _callerName + " command");
		Analytics.TrackEvent("Execute " + _callerName + " command");
		_command.Execute(parameter);
	}

	public void ChangeCanExecute()
	{
		_command.ChangeCanExecute();
	}
}
