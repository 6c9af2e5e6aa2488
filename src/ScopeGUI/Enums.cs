/*
 * Enumerations for scope display, state, type, trigger, trace and widget choices, most of them
 * numbered by default from zero.
 */
namespace ScopeGUI
{
    public enum AxisLabelType
    {
        None = 0,
        MiliSecond,
        Second,
        Minute,
        Hour,
    }

    public enum FftDisplayMode
    {
        Linear,
        Logarithmic,
    }

    public enum ScopeStates
    {
        /// <summary>
        /// NONE sits at -1, outside the default numbering, so STOPPED through READY take 0 to 3.
        /// ScopeType and TraceDisplayType use -1 for None in the same way.
        /// </summary>
        NONE = -1,
        STOPPED = 0,
        WAITING,
        TRIGGERING,
        READY
    }

    public enum ScopeType
    {
        None = -1,
        SlowScope = 0,
        FastScope,
    }

    public enum ServiceStates
	{
		None = 0,                   
		ExecuteServiceAsked,        
		ExecutionSucceeded,         
		ExecutionFailed             
	}

    public enum StartStop
    {
        Start,
        Stop
    }

    public enum TraceDisplayType
    {
        None = -1,
        Time = 0,
        dyDt,
        FFT
    }

    public enum TraceType
    {
        Free = 0,
        Imported,
        Acquired
    }
	
    public enum TriggerType
    {
        Standard = 0,
        Expert,
    }

    public enum WidgetType
    {
        Channel,
        Settings,
        Trigger,
        CaptureData,
		Trace
    }

    public enum WindowType
    {
        WINDOW_CARBOX = 0,
        WINDOW_HAMMING,
        WINDOW_HANNING,
        WINDOW_BLACKMAN
    }
}
