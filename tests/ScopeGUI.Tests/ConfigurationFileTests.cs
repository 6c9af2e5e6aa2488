namespace ScopeGUI.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;

    using ScopeGUI.Architecture.ScopeModel;

    using Xunit;

    /// <summary>Shows that a scope configuration saved from the host menu opens back, and that a wrong one is reported.</summary>
    public class ConfigurationFileTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own session, ended by
        /// Dispose.
        /// </summary>
        private readonly ScopeSession session = new ScopeSession();

        /// <summary>Ends the session.</summary>
        public void Dispose()
        {
            this.session.Dispose();
        }

        /// <summary>Shows that opening a saved configuration brings back its scope type, channels and sampling.</summary>
        [Fact]
        public void SavedConfigurationOpensBackToTheSameSettings()
        {
            this.session.AddChannel("Speed");
            // Only the speed channel is saved. The later channel, rate, duration and scope change
            // must all be undone by the open.
            this.session.Choose(ScopeFunctionServiceConstants.ScopeSaveConfigurationService, "scope.cfg");
            this.session.AddChannel("Current");
            this.session.Configuration.FastScope.Sampling.Rate = 1000;
            this.session.Configuration.FastScope.Sampling.Duration = 250000;
            this.session.Choose(ScopeFunctionServiceConstants.ScopeSlowService);

            this.session.Choose(ScopeFunctionServiceConstants.ScopeOpenConfigurationService, "scope.cfg");

            IScopeConfiguration configuration = this.session.Configuration;
            Assert.Empty(this.session.Dialogs.Messages);
            Assert.Equal(ScopeType.FastScope, configuration.ActiveScopeType);
            // Channel slots are kept by position; the current added after the save is absent.
            Assert.Equal(new[] { "MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Speed", null, null, null }, configuration.FastScope.Channels.Select(c => c.ChannelParamInfo?.Path));
            // Saved values come back, not the 1000 and 250000 set after the save.
            Assert.Equal(100, configuration.FastScope.Sampling.Rate);
            Assert.Equal(10000, configuration.FastScope.Sampling.Duration);
            Assert.Equal(1, configuration.ChannelLinkList[0].ActiveTrace);
        }

        /// <summary>Shows that a channel left empty before a used one keeps its place when the configuration is opened back.</summary>
        [Fact]
        public void AnEmptyChannelKeepsItsPlaceWhenOpenedBack()
        {
            this.session.AddChannel("Speed");
            this.session.AddChannel("Current");
            // Deleting channel 0 leaves the current in the second slot.
            Steps.Select(this.session.Host, WidgetType.Channel, 0).DeleteItem();
            this.session.Choose(ScopeFunctionServiceConstants.ScopeSaveConfigurationService, "scope.cfg");

            this.session.Choose(ScopeFunctionServiceConstants.ScopeOpenConfigurationService, "scope.cfg");

            Assert.Empty(this.session.Dialogs.Messages);
            // The emptied first slot stays null rather than being filled by the next channel.
            Assert.Equal(new[] { null, "MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Current", null, null }, this.session.Configuration.FastScope.Channels.Select(c => c.ChannelParamInfo?.Path));
        }

        /// <summary>Shows that opening a file that does not exist fails.</summary>
        [Fact]
        public void OpeningAMissingFileFails()
        {
            Assert.False(this.session.Host.Brick.Controller.OpenConfig(Path.Combine(this.session.Folder, "missing.cfg"), true));
        }

        /// <summary>Shows that the schema validator finds a document valid again once it is corrected.</summary>
        [Fact]
        public void TheSchemaValidatorFindsACorrectedDocumentValid()
        {
            XmlDocument document = new XmlDocument();
            // Choose returns the path of the file it saved.
            document.Load(this.session.Choose(ScopeFunctionServiceConstants.ScopeSaveConfigurationService, "scope.cfg"));
            XmlNode capture = document.SelectSingleNode("//FastScope/CaptureData");
            // The next sibling is kept so the element can be put back in its former place.
            XmlNode next = capture.NextSibling;
            capture.ParentNode.RemoveChild(capture);
            SchemaValidator validator = new SchemaValidator(document, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schemas/DtmFmk/DeviceDomain/ScopeGUI/ScopeConfig.xsd"));
            Assert.True(validator.Validate());

            next.ParentNode.InsertBefore(capture, next);

            Assert.False(validator.Validate());
        }

        /// <summary>Shows that a configuration of another device, with an unknown parameter, or not matching the schema is refused.</summary>
        /// <param name="element">The element changed in a saved configuration (the DtmId, a channel, or one the schema requires).</param>
        /// <param name="attribute">The attribute changed, or null to remove the element.</param>
        /// <param name="value">The value given.</param>
        /// <param name="exception">The exception expected.</param>
        [Theory]
        [InlineData("DtmId", "value", "ATV630", typeof(DeviceMismatchException))]
        [InlineData("FastChannels/Channel1", "ParameterPath", "MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Nothing", typeof(ParameterNotFoundException))]
        [InlineData("FastScope/CaptureData", null, null, typeof(InvalidScopeConfigFileException))]
        public void OpeningAWrongConfigurationIsRefused(string element, string attribute, string value, Type exception)
        {
            string file = this.SaveChanged(element, attribute, value);

            Assert.Throws(exception, () => this.session.Host.Brick.Controller.OpenConfig(file, true));
        }

        /// <summary>Shows that after a refused configuration the channel view shows the channels the scope model holds.</summary>
        [Fact]
        public void ARefusedConfigurationLeavesTheChannelViewShowingTheScopeModel()
        {
            this.session.Choose(ScopeFunctionServiceConstants.ScopeOpenConfigurationService, this.SaveChanged("FastChannels/Channel1", "ParameterPath", "MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Nothing"));

            // Only one message is shown, the one for the unknown parameter.
            Assert.StartsWith("Parameter not found", Assert.Single(this.session.Dialogs.Messages));
            // The list items carry the scope model's own parameter infos, in channel order, with
            // empty channels left out.
            Assert.Equal(this.session.Configuration.FastScope.Channels.Select(c => c.ChannelParamInfo).Where(i => i != null), Steps.List(this.session.ChannelView).Items.Cast<ListViewItem>().Select(i => i.Tag));
        }

        /// <summary>Saves a configuration with the speed on a channel, then changes an element of the file.</summary>
        private string SaveChanged(string element, string attribute, string value)
        {
            this.session.AddChannel("Speed");
            string file = this.session.Choose(ScopeFunctionServiceConstants.ScopeSaveConfigurationService, "scope.cfg");
            XmlDocument document = new XmlDocument();
            document.Load(file);
            // "//" finds the first element of that name at any depth.
            XmlElement changed = (XmlElement)document.SelectSingleNode("//" + element);
            // A null attribute removes the whole element instead of changing it.
            if (attribute == null)
            {
                changed.ParentNode.RemoveChild(changed);
            }
            else
            {
                changed.SetAttribute(attribute, value);
            }

            // The file is overwritten in place so the open reads the changed content.
            document.Save(file);
            return file;
        }
    }
}
