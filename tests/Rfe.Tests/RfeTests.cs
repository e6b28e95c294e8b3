/*
 * Tests the managed wrappers: model queries, frequency unit conversions, views built over raw
 * native config and radio module records, and Silicon Labs CP210x serial port discovery. The last
 * test reads the Linux sysfs tree at run time to build its expected values, so its result follows
 * the machine's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rfe;
using Rfe.SpectrumAnalyzer;
using Xunit;

namespace Rfe.Tests
{
    public class RfeTests
    {
        [Fact]
        public void Model_information_comes_from_the_native_library_for_both_model_enums()
        {
            // The plus model comes from the spectrum analyzer enum and the others from Rfe.Model,
            // so the query methods are exercised on both enums.
            var wsub1gPlus = Rfe.SpectrumAnalyzer.Model.RfeWSub1GPlus;
            Assert.Equal("WSUB1G+", wsub1gPlus.Name());
            Assert.Equal(50_000UL, wsub1gPlus.MinFreq().Hz);
            Assert.Equal(960UL, wsub1gPlus.MaxFreq().MHz);
            Assert.Equal(112UL, wsub1gPlus.MinSpan().KHz);
            Assert.Equal(100UL, wsub1gPlus.MaxSpan().MHz);
            Assert.True(wsub1gPlus.IsPlusModel());
            Assert.False(wsub1gPlus.HasWifiAnalyzer());

            Assert.Equal("2.4G", Rfe.Model.Rfe24G.Name());
            Assert.Equal(2350UL, Rfe.Model.Rfe24G.MinFreq().MHz);
            Assert.Equal(2550UL, Rfe.Model.Rfe24G.MaxFreq().MHz);
            Assert.True(Rfe.Model.Rfe24G.HasWifiAnalyzer());
            Assert.False(Rfe.Model.Rfe24G.IsPlusModel());
            Assert.Equal("RFE6GEN", Rfe.Model.RfeGen.Name());
        }

        [Fact]
        public void Name_of_a_value_that_is_no_model_raises_the_mapped_exception()
        {
            // Casting an integer to an enum is unchecked, so Name itself must reject the value
            // with ArgumentException.
            Assert.Throws<ArgumentException>(() => ((Rfe.Model)200).Name());
            // The signal generator is an RF Explorer model, but no spectrum analyzer.
            Assert.Throws<ArgumentException>(() => ((Rfe.SpectrumAnalyzer.Model)Rfe.Model.RfeGen).Name());
        }

        [Fact]
        public void Frequency_integer_units_truncate_and_floating_units_do_not()
        {
            // 2,450,500,000 Hz is exactly 2,450,500 kHz, but 2450.5 MHz truncates to 2450 and
            // 2.4505 GHz truncates to 2.
            var frequency = new Frequency(2_450_500_000);
            Assert.Equal(2_450_500UL, frequency.KHz);
            Assert.Equal(2450UL, frequency.MHz);
            Assert.Equal(2UL, frequency.GHz);
            Assert.Equal(2450.5, frequency.MHzDouble);
            // 2.4505 has no exact binary form, so the comparison rounds to 12 decimal places.
            Assert.Equal(2.4505, frequency.GHzDouble, 12);
            Assert.Equal(2450500f, frequency.KHzFloat);
        }

        [Fact]
        public void Config_and_RadioModule_views_convert_the_raw_native_fields()
        {
            var raw = new Rfe.SpectrumAnalyzer.Rust.Config
            {
                StartHz = 470_000_000,
                StopHz = 600_000_000,
                SweepPoints = 112,
                MinAmpDbm = -110,
                IsExpansionRadioModuleActive = 1,
                Mode = Mode.Experimental,
                RbwHz = 0,
                OffsetDb = -3,
                CalcMode = CalcMode.MaxHold,
            };
            var config = new Config(raw);
            Assert.Equal(470UL, config.Start.MHz);
            Assert.Equal(600UL, config.Stop.MHz);
            Assert.Equal((ushort)112, config.SweepPoints);
            Assert.Equal((short)-110, config.MinAmpDbm);
            Assert.True(config.IsExpansionModuleActive);
            Assert.Equal(Mode.Experimental, config.Mode);
            // An RbwHz of zero turns into a null Rbw rather than a zero frequency.
            Assert.Null(config.Rbw);
            Assert.Equal((sbyte)-3, config.OffsetDb);
            Assert.Equal(CalcMode.MaxHold, config.CalcMode);

            // The same raw record is changed and read through fresh views, so both mappings are
            // also checked the other way: 58,000 Hz gives 58 kHz and a zero flag gives false.
            raw.RbwHz = 58_000;
            raw.IsExpansionRadioModuleActive = 0;
            Assert.Equal(58UL, new Config(raw).Rbw?.KHz);
            Assert.False(new Config(raw).IsExpansionModuleActive);

            var module = new RadioModule(new Rfe.SpectrumAnalyzer.Rust.RadioModule { Model = Rfe.SpectrumAnalyzer.Model.Rfe6G, IsExpansionRadioModule = 1 });
            Assert.Equal(Rfe.SpectrumAnalyzer.Model.Rfe6G, module.Model);
            Assert.True(module.IsExpansionRadioModule);
        }

        [Fact]
        public void Cp210x_ports_and_driver_are_those_of_this_machine()
        {
            const string driverFolder = "/sys/bus/usb-serial/drivers/cp210x";
            // Each bound port shows up as a tty entry, so ttyUSB0 becomes /dev/ttyUSB0; without
            // the driver folder no ports are expected.
            var expectedPorts = Directory.Exists(driverFolder)
                ? Directory.GetFileSystemEntries(driverFolder, "tty*").Select(p => "/dev/" + Path.GetFileName(p)).OrderBy(p => p).ToList()
                : new List<string>();

            // Both lists are sorted because enumeration order is not fixed.
            Assert.Equal(expectedPorts, SerialPort.SilabsCp210xPortNames().OrderBy(p => p).ToList());
            // The driver counts as installed if either the driver folder or the module folder
            // exists.
            Assert.Equal(Directory.Exists(driverFolder) || Directory.Exists("/sys/module/cp210x"), SerialPort.IsSilabsCp210xDriverInstalled());
        }
    }
}
