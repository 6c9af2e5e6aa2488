/*
 * Declares what is known of a parameter: id, device, path, data type, labels, unit and per-item
 * captions.
 */
namespace ScopeGUI
{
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
}
