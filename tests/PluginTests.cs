/*
 * Loads device view-model factories from the Plugins folder beside the test binaries with a MEF
 * DirectoryCatalog. They are exports under the contract "DeviceViewModelFactory", with VID and PID
 * metadata. Each test builds its own container and disposes it afterwards. The tests check three
 * things: a factory picked by VID and PID gives the expected name key, id and pack-URI picture; no
 * two exports share a VID/PID pair; and every picture names a resource in PelvaRen.g.resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Resources;
using ObsaVio.DeviceDiscoveryModel;
using ObsaVio.DevicePlugin;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The device plug-in PelvaRen as the backup program loads it: the pack scheme registered,
    /// the Plugins folder composed with MEF, the factory picked by its VID and PID.
    /// </summary>
    public class PluginTests : IDisposable
    {
        readonly CompositionContainer container;

        public PluginTests()
        {
            // Touching PackUriHelper registers the pack scheme, as WPF's Application does.
            Assert.Equal("pack", PackUriHelper.UriSchemePack);
            // The application base directory is where the test assembly runs from, and the catalog
            // reads the assemblies in its Plugins folder.
            container = new CompositionContainer(new DirectoryCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins")));
        }

        public void Dispose()
        {
            container.Dispose();
        }

        IEnumerable<Lazy<IDeviceViewModelFactory, IDictionary<string, object>>> Factories
        {
            // GetExports returns lazy exports, so metadata can be read without creating a factory;
            // a factory is created only when Value is read.
            get { return container.GetExports<IDeviceViewModelFactory, IDictionary<string, object>>("DeviceViewModelFactory"); }
        }

        IDeviceViewModel Create(string vid, string pid)
        {
            // Single throws when no export matches or more than one does, so an unknown or
            // duplicated pair fails here.
            var factory = Factories.Single(x => (string)x.Metadata["VID"] == vid && (string)x.Metadata["PID"] == pid);
            return factory.Value.CreateDeviceViewModel(new DeviceModel { VendorID = vid, ProductID = pid, DeviceName = "drive", DeviceUniqueID = "id-" + pid });
        }

        [Theory]
        [InlineData("25A5", "GENERIC_DEVICE_MYBOOK_ESSENTIAL", "MyBook_144x144.png")]
        [InlineData("25AD", "GENERIC_DEVICE_MYBOOK_THUNDERBOLT", "MB_Thunderbolt_144x144.png")]
        public void Device_GetsItsFactorysNameKeyAndPicture(string pid, string key, string picture)
        {
            var viewModel = Create("1058", pid);

            Assert.Equal(key, viewModel.DeviceNameLine1);
            // Comparing pack URIs relies on the pack scheme having been registered in the
            // constructor.
            Assert.Equal(new Uri("pack://application:,,,/PelvaRen;component/Resources/" + picture), viewModel.DeviceImageFrontFacing);
            Assert.Equal("id-" + pid, viewModel.DeviceUniqueID);
        }

        [Fact]
        public void NoTwoExportsShareAVidPidPair()
        {
            var pairs = Factories.Select(x => x.Metadata["VID"] + "/" + x.Metadata["PID"]).ToList();

            Assert.NotEmpty(pairs);
            Assert.Equal(pairs.Count, pairs.Distinct().Count());
        }

        [Fact]
        public void EveryPictureNamesAResourceOfPelvaRen()
        {
            var factories = Factories.Select(x => x.Value).ToList();
            // Resources are read from the first factory's assembly, in its compiled resource
            // stream PelvaRen.g.resources.
            var assembly = factories[0].GetType().Assembly;
            HashSet<string> resources;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("PelvaRen.g.resources")))
                resources = new HashSet<string>(reader.Cast<DictionaryEntry>().Select(x => (string)x.Key));

            foreach (var factory in factories)
            {
                var picture = factory.CreateDeviceViewModel(new DeviceModel()).DeviceImageFrontFacing.AbsolutePath;
                var component = "/PelvaRen;component/";
                Assert.StartsWith(component, picture);
                // The picture path is unescaped and lower-cased before lookup. For example,
                // /PelvaRen;component/Resources/MyBook_144x144.png is looked up as
                // resources/mybook_144x144.png, the form of the keys it is compared with.
                Assert.Contains(Uri.UnescapeDataString(picture.Substring(component.Length)).ToLowerInvariant(), resources);
            }
        }
    }
}
