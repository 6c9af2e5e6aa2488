/*
 * Checks, on the drive's motor current, that the scope's parameter value service turns raw values
 * into edit and display text and back, steps by one increment, checks the range and writes only
 * values within it.
 */
namespace ScopeGUI.Tests
{
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Parameters;

    using ScopeGUI.Services;

    using Xunit;

    /// <summary>Shows that the brick's parameter value service converts, steps, checks and writes a drive value through the host.</summary>
    public class ParameterServiceTests
    {
        /// <summary>Shows the conversions, steps, range check and write on the drive's motor current (0 to 50 A, one decimal, step 0.1).</summary>
        [Fact]
        public void ServiceConvertsStepsChecksAndWritesADriveValue()
        {
            CommissioningHost.ScopeHost host = TestHost.Start(new AnsweringDialogs());
            ScopeParameterManagerService service = host.Brick.ServicesManager.GetService<ScopeParameterManagerService>();
            // The Value attribute of the motor current is read and written by every call below,
            // and it starts at 12.5.
            IAttribute value = ((IParameter)host.Devices["ATV320"].GetElement("MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Current")).GetAttribute("Value");

            Assert.Equal("12.5", service.GetEditModeValueOfEditionAttribute(value));
            Assert.Equal("12.5 A", service.GetDisplayModeValueOfDisplayAttribute(value));
            // A raw "7" gains the single decimal in edit mode, and display mode also adds the
            // unit.
            Assert.Equal("7.0", service.GetEditModeValueFromRawValue(value, string.Empty, "7"));
            Assert.Equal("7.0 A", service.GetDisplayModeValueFromRawValue(value, string.Empty, "7"));
            Assert.Equal("7", service.GetRawValueFromDisplayModeValue(value, "7.0 A"));
            Assert.Equal("7", service.GetRawValueFromEditModeValue(value, "7.0"));
            // Stepping adds or subtracts 0.1, and an increment at the 50.0 maximum stays at 50.0.
            Assert.Equal("12.6", service.GetEditModeIncDecrementedValue(value, "12.5", true));
            Assert.Equal("12.4", service.GetEditModeIncDecrementedValue(value, "12.5", false));
            Assert.Equal("50.0", service.GetEditModeIncDecrementedValue(value, "50.0", true));
            Assert.True(service.IsValueInRangeOfEditionAttribute(value, "50.0"));
            Assert.False(service.IsValueInRangeOfEditionAttribute(value, "50.1"));
            // An out-of-range write returns false and leaves the stored value unchanged.
            Assert.False(service.WriteEditModeValueOfEditionAttribute(value, "60.0"));
            Assert.Equal("12.5", value.AsString());
            Assert.True(service.WriteEditModeValueOfEditionAttribute(value, "20.3"));
            Assert.Equal("20.3", value.AsString());
        }
    }
}
