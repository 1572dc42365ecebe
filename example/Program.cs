// The example host: does the host's part for the plug-in on the simulated MGC65 controller.
using System;
using System.Threading;
using System.Windows.Forms;
using DalviRel.I.Services.DomainServices;
using DalviRel.Plugins.Motion;
using DalviRel.Plugins.Motion.SA_BackAndForth;
using DalviRel.Servo;
using NLog;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        LogManager.Setup().LoadConfiguration(c => c.ForLogger().WriteToConsole());
        // The plug-in itself serves as a factory here: NewInstance gives the ISingleAxis object
        // that the host then prepares and drives.
        var _Motion = new SA_BackAndForth().NewInstance<ISingleAxis>();
        // This uses axis 0. The first command-line argument, if given, is the config string;
        // otherwise the config is null.
        _Motion.Prepare(new SimulatedServoController("MGC65 simulator", "MGC65-1"), 0, args.Length > 0 ? args[0] : null, new MotionRecordingService());
        var _Buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
        // Run blocks until the motion ends, so it runs on its own thread and the form stays
        // responsive enough for Halt to be clicked. IsBackground lets the process exit when the
        // form closes.
        _Buttons.Controls.Add(NewButton("Run", () => new Thread(_Motion.Run) { IsBackground = true }.Start()));
        _Buttons.Controls.Add(NewButton("Halt", _Motion.Halt));
        _Buttons.Controls.Add(NewButton("Record", _Motion.Record));
        var _Form = new Form { Text = _Motion.Name, Height = 400 };
        // The cast requires the runtime view to be a WinForms Control.
        _Form.Controls.Add((Control)_Motion.ExportRuntimeView());
        _Form.Controls.Add(_Buttons);
        Application.Run(_Form);
    }

    static Button NewButton(string sText, Action action)
    {
        var _Button = new Button { Text = sText };
        _Button.Click += (s, e) => action();
        return _Button;
    }
}
