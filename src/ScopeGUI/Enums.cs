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

	public interface IDeviceParameter
	{
		string Id { get; }

		IDeviceParameter GetChild(string theId);
		System.Collections.Generic.Dictionary<string, IDeviceParameter> GetChilds();

		IDeviceParameter Parent { get; set; }

		bool AddChild(IDeviceParameter theObject);
		bool RemoveChild(string theId);
		void RemoveAllChild();
	}

	public interface IDevicesPMPort
	{
		void SetDevicesPM(tools.ITreeElement devicesPM);
		void UnSetDevicesPM();
	}

	public interface IParameterInfo
	{
		string Id { get; set; }
		string DisplayValue { get; }
		ParametersManager.Descriptors.DataTypes.IDataType DataType { get; }
		string LongLabel { get; }
		string DeviceName { get; set; }
		string Path { get; }
		string Tooltip { get; set; }
		string Unit { get; }

		string ParameterCaption(int itemIndex);
	}

    public enum ScopeStates
    {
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
