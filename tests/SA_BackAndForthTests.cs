/*
 * These xUnit tests run the back-and-forth single-axis plug-in against the simulated controller
 * and the recording service, and check what it sends. xUnit builds a new instance of this class
 * for each test, so every test starts with an empty command log and no records. Prepare passes a
 * config string. The tests then check the controller's Commands list, the time a run takes,
 * halting from another thread, what Record stores, and the property-grid runtime view, which Edit
 * types into.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DalviRel.I.Services.DomainServices;
using DalviRel.Plugins.Motion;
using DalviRel.Plugins.Motion.SA_BackAndForth;
using DalviRel.Servo;
using Xunit;

public class SA_BackAndForthTests
{
    private readonly SimulatedServoController controller_ = new SimulatedServoController("MGC65 simulator", "MGC65-1");
    private readonly MotionRecordingService recording_ = new MotionRecordingService();

    private SA_BackAndForth Prepare(string sConfig)
    {
        var _Motion = new SA_BackAndForth();
        _Motion.Prepare(controller_, 0, sConfig, recording_);
        return _Motion;
    }

    // Types into the runtime view, shown in a window as a host shows it; returns its TextBoxes.
    private static TextBox[] Edit(ISingleAxis motion, string sProperty, string sText)
    {
        using (var _Form = new Form())
        {
            _Form.Controls.Add((Control)motion.ExportRuntimeView());
            _Form.Show();
            // The form's first control is the runtime view, and its TextBoxes come back in grid
            // order.
            var _Boxes = _Form.Controls[0].Controls.OfType<TextBox>().ToArray();
            _Boxes.Single(b => b.Name == sProperty).Text = sText;
            return _Boxes;
        }
    }

    [Fact]
    public void RunSendsParsedParametersThenCyclesBetweenPoints()
    {
        // Acc is not a number and no AXIS command for it is expected, so an unparsable value is
        // skipped. Jerk and kill deceleration are missing from the config and are not sent either.
        // CycleTime 2 gives two A-then-B pairs, which makes four AxisToPoint commands.
        var _Motion = Prepare("{Velocity:'50',Acc:'fast',Dec:'20',PointA:10,PointB:-5,CycleTime:2,IntervalInMS:0}");
        _Motion.Run();
        Assert.Equal(new[] { "AxisSetVelocity 0 50", "AxisSetDeceleration 0 20", "AxisToPoint Absolute 0 10", "AxisToPoint Absolute 0 -5", "AxisToPoint Absolute 0 10", "AxisToPoint Absolute 0 -5" }, controller_.Commands);
        Assert.False(_Motion.Running);
    }

    [Fact]
    public void RunWaitsForEachMove()
    {
        var _Watch = Stopwatch.StartNew();
        // At velocity 100 the simulated move from 0 to 10 takes 0.1 s, and the move back takes
        // another 0.1 s. The total reaches 0.2 s only if Run waits for the axis to be stable after
        // each move.
        Prepare("{Velocity:'100',PointA:10,PointB:0,CycleTime:1,IntervalInMS:0}").Run();
        Assert.True(_Watch.Elapsed.TotalSeconds >= 0.2);
    }

    [Fact]
    public void HaltEndsEndlessRun()
    {
        // CycleTime 0 should keep the run cycling until it is halted. At velocity 10, each 10-unit
        // move lasts 1 s in the simulator.
        var _Motion = Prepare("{Velocity:'10',PointA:10,CycleTime:0}");
        var _Run = new Thread(_Motion.Run);
        _Run.Start();
        SpinWait.SpinUntil(() => _Motion.Running);
        _Motion.Halt();
        // Join returns false if the run thread is still going after 5 s.
        Assert.True(_Run.Join(5000));
        Assert.Contains("AxisHalt 0", controller_.Commands);
    }

    [Fact]
    public void HaltInIntervalEndsDefaultConfigRunWithNoMoreMoves()
    {
        var _Motion = Prepare("");
        var _Run = Task.Run(_Motion.Run);
        // This waits up to 5 s for the first command, so the run has started before Halt is
        // called.
        SpinWait.SpinUntil(() => controller_.Commands.Count > 0, 5000);
        _Motion.Halt();
        Assert.True(_Run.Wait(5000));
        // If AxisHalt is the last command, no move was sent after the halt.
        Assert.Equal("AxisHalt 0", controller_.Commands.Last());
    }

    [Fact]
    public void RecordSendsModuleDeviceAxisAndConfig()
    {
        var _Motion = Prepare("{PointA:1}");
        _Motion.Record();
        // Each of the four record lists holds one item: the class GUID, the controller's
        // InstanceID, the axis number as text, and the config JSON.
        Assert.Equal(new[] { _Motion.ClassGUID, "MGC65-1", "0", _Motion.GetConfigJson() }, recording_.Records.Single().Select(l => l.Single()));
    }

    [Fact]
    public void RuntimeViewFollowsOrderAndEditsConfig()
    {
        var _Motion = Prepare(null);
        var _Boxes = Edit(_Motion, "PointA", "12.5");
        // The first and last TextBoxes show the order set by the Order attributes on the config
        // properties.
        Assert.Equal("Mode", _Boxes.First().Name);
        Assert.Equal("IntervalInMS", _Boxes.Last().Name);
        // The typed text reaches the config through the binding, so it shows up in the serialized
        // JSON.
        Assert.Contains("\"PointA\":12.5", _Motion.GetConfigJson());
    }

    [Fact]
    public void CloneCarriesConfigAndNewInstanceNone()
    {
        var _Motion = Prepare("{PointA:3}");
        var _Clone = _Motion.Clone<ISingleAxis>();
        Assert.Equal(_Motion.GetConfigJson(), _Clone.GetConfigJson());
        Edit(_Clone, "PointA", "4");
        // The original still holds 3, so editing the clone does not change the original's config.
        Assert.Contains("\"PointA\":3.0", _Motion.GetConfigJson());
        // A new instance that has not been prepared serializes its config as null.
        Assert.Equal("null", _Motion.NewInstance<ISingleAxis>().GetConfigJson());
    }
}
