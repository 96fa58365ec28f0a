/*
 * Error popup that takes its text, log and an optional OK callback as positional parameters.
 */
using System;

namespace Vellatix.Duels
{
public class ErrorGUIView : GUIView
{
    public string errorText
    {
        get;
        private set;
    }

    public string errorLog
    {
        get;
        private set;
    }

    public bool hasText
    {
        get
        {
            return !string.IsNullOrEmpty(errorText);
        }
    }

    public bool hasLog
    {
        get
        {
            return !string.IsNullOrEmpty(errorLog);
        }
    }

    private Action _onOk;

    public override void OnParams(object[] args)
    {
        base.OnParams(args);
        // Args 0 and 1 are turned into strings with ToString; missing or null args become null,
        // and arg 2 must be an Action or the cast throws.
        errorText = args.Length > 0 ? args[0] == null ? null : args[0].ToString() : null;
        errorLog = args.Length > 1 ? args[1] == null ? null : args[1].ToString() : null;
        _onOk = args.Length > 2 ? args[2] == null ? null : (Action)args[2] : null;
        OnDataChanged();
    }

    public void Ok()
    {
        // Runs the callback before hiding the popup, which needs a GUIPopup on this same object.
        CommonUtils.SafeInvoke(_onOk);
        GUIPopups.instance.Hide(GetComponent<GUIPopup>().info);
    }
}
}
