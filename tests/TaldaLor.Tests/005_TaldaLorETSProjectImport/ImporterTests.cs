/*
 * Builds small .knxproj and .esf files in temporary directories and checks what Importer reads
 * from them. MakeProject zips the catalog files together with the project file. It can move the
 * project file into an AES-encrypted inner archive or rewrite it to schema 14, and a find/replace
 * pair lets a test change one attribute across every file. The .knxproj tests follow the model
 * from group ranges through devices and their datapoints to building parts. They also cover
 * lengths taken from linked objects, dropped links, default flags, a missing project file and
 * passwords.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using TaldaLor.ETS.Project.Import.Exceptions;
using TaldaLor.ETS.Project.Import.Model;
using Xunit;

namespace TaldaLor.ETS.Project.Import.Tests
{
    /// <summary>
    /// Builds a minimal ETS export (schema 20) at run time: master data, hardware, one application
    /// program and the project file; protected, the project file sits in an AES-encrypted P-0001.zip.
    /// </summary>
    public class ImporterTests
    {
        private const string Ns = "<KNX xmlns=\"http://knx.org/xml/project/20\">";
        private const string Guid = "6d1f2c3e-0000-4000-8000-000000000001";
        private const string App = "M-0001_A-0001-01-ABCD";

        /// <summary>
        /// Each pair is an entry name in the archive and its XML. The application program's file
        /// name is built from App, the id that the hardware's ApplicationProgramRef points at.
        /// </summary>
        private static readonly (string, string)[] Catalog =
        {
            ("knx_master.xml", Ns + """<MasterData><DatapointTypes><DatapointType Id="DPT-1" Number="1" Name="1.xxx" Text="1-bit" SizeInBit="1"><DatapointSubtypes><DatapointSubtype Id="DPST-1-1" Number="1" Name="DPT_Switch" Text="switch" /></DatapointSubtypes></DatapointType></DatapointTypes><SpaceUsages /></MasterData></KNX>"""),
            ("M-0001/Hardware.xml", Ns + """<ManufacturerData><Manufacturer RefId="M-0001"><Hardware><Hardware Id="M-0001_H-1" Name="Actuator"><Products><Product Id="M-0001_H-1_P-1" Text="Switch actuator" /></Products><Hardware2Programs><Hardware2Program Id="M-0001_H-1_HP-0001-01-ABCD"><ApplicationProgramRef RefId="M-0001_A-0001-01-ABCD" /></Hardware2Program></Hardware2Programs></Hardware></Hardware></Manufacturer></ManufacturerData></KNX>"""),
            ($"M-0001/{App}.xml", Ns + $"""<ManufacturerData><Manufacturer RefId="M-0001"><ApplicationPrograms><ApplicationProgram Id="{App}" Name="App"><Static><ComObjectTable><ComObject Id="{App}_O-1" Name="Switch" Text="Output A" Number="0" FunctionText="Switch" ObjectSize="1 Bit" ReadFlag="Disabled" WriteFlag="Enabled" CommunicationFlag="Enabled" TransmitFlag="Disabled" UpdateFlag="Disabled" ReadOnInitFlag="Disabled" DatapointType="DPST-1-1" /></ComObjectTable><ComObjectRefs><ComObjectRef Id="{App}_O-1_R-1" RefId="{App}_O-1" /></ComObjectRefs></Static></ApplicationProgram></ApplicationPrograms><Languages><Language Identifier="de-DE"><TranslationUnit RefId="{App}"><TranslationElement RefId="{App}_O-1"><Translation AttributeName="Text" Text="Ausgang A" /></TranslationElement></TranslationUnit></Language></Languages></Manufacturer></ManufacturerData></KNX>"""),
        };

        /// <summary>
        /// MakeProject places this entry under P-0001/ when the project is unprotected, and at the
        /// root of the encrypted P-0001.zip when it is protected.
        /// </summary>
        private const string ProjectEntry = "Manufacturer-/0-Catalog.xml";
        // Schema 20 links objects to addresses with Links; schema 14 with Connectors and full ids.
        private const string Links = """<ComObjectInstanceRef RefId="O-1_R-1" Links="GA-1 GA-2" />""";
        /// <summary>
        /// Connectors use full ids with the project prefix and split the two addresses into a Send
        /// and a Receive reference, where Links lists short ids in one attribute.
        /// </summary>
        private const string Connectors = """<ComObjectInstanceRef RefId="M-0001_A-0001-01-ABCD_O-1_R-1"><Connectors><Send GroupAddressRefId="P-0001-0_GA-1" /><Receive GroupAddressRefId="P-0001-0_GA-2" /></Connectors></ComObjectInstanceRef>""";
        private static readonly string ProjectXml = Ns + $"""<Project Id="P-0001"><ProjectInformation Name="Test project" GroupAddressStyle="ThreeLevel" Guid="{Guid}" ProjectId="P-0001" DeviceCount="1" /><Installations><Installation Name=""><Topology><Area Id="P-0001-0_A-1" Name="Area" Address="1"><Line Id="P-0001-0_L-1" Name="Line" Address="1"><DeviceInstance Id="P-0001-0_DI-1" Name="Dimmer" Address="5" ProductRefId="M-0001_H-1_P-1" Hardware2ProgramRefId="M-0001_H-1_HP-0001-01-ABCD"><ComObjectInstanceRefs>{Links}</ComObjectInstanceRefs></DeviceInstance></Line></Area></Topology><GroupAddresses><GroupRanges><GroupRange Id="P-0001-0_GR-1" Name="Lights" RangeStart="2048" RangeEnd="4095"><GroupRange Id="P-0001-0_GR-2" Name="Ground floor" RangeStart="2048" RangeEnd="2303"><GroupAddress Id="P-0001-0_GA-1" Address="2049" Name="Light on/off" DatapointType="DPST-1-1" /><GroupAddress Id="P-0001-0_GA-2" Address="2050" Name="Light status" /></GroupRange></GroupRange></GroupRanges></GroupAddresses><Buildings><BuildingPart Id="P-0001-0_BP-1" Name="House" Type="Building"><BuildingPart Id="P-0001-0_BP-2" Name="Office" Type="Room"><DeviceInstanceRef RefId="P-0001-0_DI-1" /><Function Id="P-0001-0_F-1" Name="Light" Type="SwitchableLight"><GroupAddressRef Id="P-0001-0_F-1_GAR-1" RefId="P-0001-0_GA-1" /></Function></BuildingPart></BuildingPart></Buildings></Installation></Installations></Project></KNX>""";

        private static void WriteZip(string path, (string Name, byte[] Data)[] entries, string password = null)
        {
            // The using declaration disposes the ZipOutputStream when the method ends, which
            // finishes the archive and closes the file. A null password leaves the archive
            // unencrypted.
            using var zip = new ZipOutputStream(File.Create(path)) { Password = password };
            foreach (var (name, data) in entries)
            {
                // AESKeySize 256 selects AES-256 for each entry when a password is set, and 0
                // leaves the entries unencrypted.
                zip.PutNextEntry(new ZipEntry(name) { AESKeySize = password == null ? 0 : 256 });
                zip.Write(data, 0, data.Length);
            }
        }

        private static string MakeProject(string dir, string password, bool schema14 = false, string find = null, string replace = null)
        {
            // The replacement is applied to the catalog files as well, so a test can also change
            // an attribute in the application program, such as ReadOnInitFlag.
            var files = Catalog.Select(x => (x.Item1, Encoding.UTF8.GetBytes(find == null ? x.Item2 : x.Item2.Replace(find, replace)))).ToList();
            // Schema 14 changes the namespace and swaps the Links form of the object reference for
            // the Connectors form.
            string xml = schema14 ? ProjectXml.Replace("project/20", "project/14").Replace(Links, Connectors) : ProjectXml;
            if (find != null)
            {
                xml = xml.Replace(find, replace);
            }
            byte[] project = Encoding.UTF8.GetBytes(xml);
            if (password == null)
            {
                files.Add(("P-0001/" + ProjectEntry, project));
            }
            else
            {
                // The inner archive is written to disk first, then read back as bytes to become an
                // entry of the outer archive.
                string inner = Path.Combine(dir, "P-0001.zip");
                WriteZip(inner, new[] { (ProjectEntry, project) }, password);
                files.Add(("P-0001.zip", File.ReadAllBytes(inner)));
            }
            string path = Path.Combine(dir, "test.knxproj");
            WriteZip(path, files.ToArray());
            return path;
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("secret", false)]
        [InlineData(null, true)]
        public void ImportKnxprojBuildsModel(string password, bool schema14)
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                string file = MakeProject(dir, password, schema14);
                // IsPasswordProtected needs only the file. GetProjectGuid returns the Guid
                // attribute of ProjectInformation and takes the password when the project is
                // protected.
                Assert.Equal(password != null, Importer.IsPasswordProtected(file));
                Assert.Equal(Guid, Importer.GetProjectGuid(file, password));

                EtsProjectData data = Importer.Import(file, password);

                Assert.Equal("Test project", data.ProjectInformation.Name);
                Assert.Equal(EEtsAddressStyle.ThreeLevel, data.ProjectInformation.GroupAddressStyle);
                // The outer range, Lights, holds no addresses of its own; both addresses sit in
                // its single child range.
                EtsGroupRange middle = data.GroupRanges.Single().GroupRanges.Single();
                Assert.Equal("Ground floor", middle.Name);
                Assert.Equal(new[] { "2049", "2050" }, middle.GroupAddresses.Select(x => x.Address));
                // 2049 carries DPST-1-1 itself, while 2050 has no datapoint type.
                Assert.Equal("DPST-1-1", middle.GroupAddresses[0].DatapointType.Id);
                // Without a datapoint type the length comes from the object that Links or a connector ties to it.
                Assert.Equal(1, middle.GroupAddresses[1].Length);

                EtsDevice device = data.Topology.Areas.Single().Lines.Single().Devices.Single();
                // Area and line come from the enclosing Area and Line elements, and the device
                // number from the Address attribute of DeviceInstance.
                Assert.Equal((1, 1, 5), (device.PhysicalAddress.Area, device.PhysicalAddress.Line, device.PhysicalAddress.DeviceAddress.Value));
                // DeviceType is the Text of the product that ProductRefId points at, not the
                // instance name Dimmer.
                Assert.Equal("Switch actuator", device.DeviceType);
                EtsDatapoint datapoint = device.Datapoints.Single();
                // The name is the de-DE translation of the object's Text rather than Output A, and
                // FunctionDescription comes from FunctionText.
                Assert.Equal("Ausgang A", datapoint.Name);
                Assert.Equal("Switch", datapoint.FunctionDescription);
                Assert.Equal("DPST-1-1", datapoint.DatapointType.Id);
                // WriteFlag Enabled and ReadFlag Disabled on the ComObject become true and false.
                Assert.True(datapoint.WriteFlag);
                Assert.False(datapoint.ReadFlag);
                // Both linked addresses appear on the datapoint, whether they are linked through
                // Links or through Send and Receive connectors.
                Assert.Equal(new[] { "2049", "2050" }, datapoint.GroupAddresses.Select(x => x.Address));

                EtsBuildingPart room = data.Buildings.Single().BuildingParts.Single();
                Assert.Equal("Office", room.Name);
                // Assert.Same requires the room to hold the very EtsDevice object from the
                // topology, not a second copy of it.
                Assert.Same(device, room.DeviceInstances.Single());
                // The function keeps only 2049, the one address its GroupAddressRef points at.
                Assert.Equal("2049", room.Functions.Single().GroupAddresses.Single().Address);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void GroupAddressWithAMainTypeOnlyTakesTheLinkedObjectsLength()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // DPT-1 is a main type without a subtype, and the status address must still get
                // its length of 1 bit from the linked object.
                string file = MakeProject(dir, null, find: "Name=\"Light status\"", replace: "Name=\"Light status\" DatapointType=\"DPT-1\"");

                EtsGroupAddress status = Importer.Import(file).GroupRanges.Single().GroupRanges.Single().GroupAddresses[1];

                Assert.Equal(1, status.Length);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ObjectLinkedOnlyToAMissingGroupAddressIsDropped()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // When the object's only link points at an address the project does not contain,
                // the object yields no datapoint at all.
                string file = MakeProject(dir, null, find: "Links=\"GA-1 GA-2\"", replace: "Links=\"GA-99\"");

                EtsDevice device = Importer.Import(file).Topology.Areas.Single().Lines.Single().Devices.Single();

                Assert.Empty(device.Datapoints);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FlagMissingOnEveryLevelReadsAsDisabled()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // Removing the attribute from the catalog leaves the ComObject without a
                // ReadOnInitFlag, and the project file never sets it either, so the flag reads
                // false.
                string file = MakeProject(dir, null, find: " ReadOnInitFlag=\"Disabled\"", replace: "");

                EtsDatapoint datapoint = Importer.Import(file).Topology.Areas.Single().Lines.Single().Devices.Single().Datapoints.Single();

                Assert.False(datapoint.ReadOnInitFlag);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ArchiveWithoutAProjectFileFailsAsATransformation()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                string file = Path.Combine(dir, "test.knxproj");
                // Only the three catalog files are written, with no project entry.
                WriteZip(file, Catalog.Select(x => (x.Item1, Encoding.UTF8.GetBytes(x.Item2))).ToArray());

                // GetProjectGuid returns null for such an archive, while Import throws
                // TransformationException.
                Assert.Null(Importer.GetProjectGuid(file));
                Assert.Throws<TransformationException>(() => Importer.Import(file));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData("wrong")]
        [InlineData(null)]
        public void ProtectedProjectWithoutTheRightPasswordThrowsInvalidPassword(string password)
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                string file = MakeProject(dir, "secret");
                // A wrong password and a missing one both raise InvalidPasswordException, in
                // Import and in GetProjectGuid alike.
                Assert.Throws<InvalidPasswordException>(() => Importer.Import(file, password));
                Assert.Throws<InvalidPasswordException>(() => Importer.GetProjectGuid(file, password));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ImportEsfBuildsRangesFromWindows1252Text()
        {
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "test.esf");
            // The first line is the project name. Each further line holds the range names and the
            // address joined by dots, then the name, a type text with a size in brackets and a
            // priority, separated by tabs. Latin-1 writes ü as a single byte.
            File.WriteAllBytes(file, Encoding.Latin1.GetBytes(
                "Projekt\r\nHeizung.1/5\tVentil\tUncertain (1 Byte)\tLow\r\nZentral.100\tFrei\t(1 Bit)\tLow\r\n" +
                "Licht.Erdgeschoss.1/2/3\tK\u00fcche\tEIS 1 'Switching' (1 Bit)\tLow\r\nLicht.Erdgeschoss.1/2/10\tFlur\t(4 Bit)\tLow\r\n"));

            EtsProjectData data = Importer.Import(file);

            Assert.Equal("Projekt", data.ProjectInformation.Name);
            Assert.Equal(EEtsAddressStyle.ThreeLevel, data.ProjectInformation.GroupAddressStyle);
            // The Zentral.100 line yields no range, so only Heizung and Licht appear.
            Assert.Equal(new[] { "Heizung", "Licht" }, data.GroupRanges.Select(x => x.Name));
            // (1 Byte) becomes a length of 8 bits. 1/5 sits directly in the range named Heizung,
            // with no middle range.
            Assert.Equal(("1/5", "Ventil", 8), data.GroupRanges.First().GroupAddresses.Select(x => (x.Address, x.Name, x.Length)).Single());
            EtsGroupRange middle = data.GroupRanges.Last().GroupRanges.Single();
            Assert.Equal("Erdgeschoss", middle.Name);
            // Lengths are in bits, so (1 Bit) gives 1 and (4 Bit) gives 4. The single byte of ü
            // must decode back to ü.
            Assert.Equal(new[] { ("1/2/3", "K\u00fcche", 1), ("1/2/10", "Flur", 4) }, middle.GroupAddresses.Select(x => (x.Address, x.Name, x.Length)));
            Directory.Delete(Path.GetDirectoryName(file), true);
        }
    }
}
