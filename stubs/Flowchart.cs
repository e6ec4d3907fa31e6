// Stand-in for the host program's Flowchart library: the canvas, its lines and the activity base
// that the host hands to each plug-in. Only the members that CompareAD calls.
using System.Collections.Generic;
using System.Windows.Forms;
using Flowchart.Activity;

namespace Flowchart
{
    public class Canvas
    {
        public object DataPack { get; set; }
        public List<Line> Lines { get; } = new List<Line>();
    }

    public class Line
    {
        public enum ConnectModes { CONDITIONAL, NOT_CONDITIONAL }

        public ActivityBase From { get; set; }
        public ActivityBase To { get; set; }
        public ConnectModes ConnectMode { get; set; }
    }
}

namespace Flowchart.Activity
{
    /// <summary>
    /// パレットとチャートからホストが呼ぶアクティビティ
    /// </summary>
    public interface IActivity
    {
        string Description { get; }
        string Group { get; }
        string BaseName { get; }
        object Clone();
        DialogResult ShowDialog();
    }

    public class ActivityBase
    {
        public Canvas MyCanvas { get; set; }
        public List<Line> Lines
        {
            get
            {
                return MyCanvas.Lines;
            }
        }
        public List<string> ProgramCode { get; } = new List<string>();
        public string Hint { get; set; }
        public bool Checked { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        public string BaseName { get; set; }

        public object Clone()
        {
            return new ActivityBase();
        }

        public virtual ActivityBase Run()
        {
            return this.Run(this);
        }

        public ActivityBase Run(ActivityBase moveTo)
        {
            return moveTo;
        }
    }
}
