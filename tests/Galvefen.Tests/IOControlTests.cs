/*
 * Drives IOControl's digital, analog and PWM calls against the board state that BoardTest resets
 * before each test. The constructor opens the device, so every test except the first begins from
 * Open's defaults. The tests check that values read back per channel and per group, that
 * neighbouring fields do not overwrite one another, and how analog output is turned into a pair of
 * PWM positions.
 */
using System;
using Xunit;

namespace Galvefen.Tests
{
    public class IOControlTests : BoardTest
    {
        public IOControlTests()
        {
            // xUnit builds a new instance for each test, so Open runs after BoardTest has deleted
            // the board file, and every test sees the power-on state.
            IOControl.Open();
        }

        [Fact]
        public void CallsBeforeOpenReturnZeroAndOpenSetsTheDioDirections()
        {
            uint value;
            // After Close, every call returns 0 and sets its out value to 0 instead of touching
            // the board.
            IOControl.Close();
            Assert.Equal(0, IOControl.GetDio(0, out value));
            Assert.Equal(0u, value);
            Assert.Equal(0, IOControl.SetDio(0, 1, 1));
            Assert.Equal(0, IOControl.GetPwmMode(0, out value));
            Assert.Equal(0, IOControl.SetPwmPstn(0, 1));

            // Open returns 1 and makes all eight lines of group 0 outputs (0xff), while group 1
            // starts with none.
            Assert.Equal(1, IOControl.Open());
            IOControl.GetDioOutputEnable(0, out value);
            Assert.Equal(0xffu, value);
            IOControl.GetDioOutputEnable(1, out value);
            Assert.Equal(0u, value);
        }

        [Fact]
        public void DioDirectionBitAndByteWritesReadBackPerGroup()
        {
            uint group0, group1;
            // Group 1's low four lines are made outputs, so bit 3 of that group can be set below.
            Assert.Equal(1, IOControl.SetDioOutputEnable(1, 0x0f));
            IOControl.GetDioOutputEnable(1, out group1);
            Assert.Equal(0x0fu, group1);

            IOControl.SetDio(1, 3, 1);
            IOControl.SetDioByte(0, 0xA5);
            // Trace: 0xA5 is 1010 0101; clearing bit 0 gives 1010 0100 = 0xA4. In group 1 only bit
            // 3 is set, giving 0x08, so a write to one group leaves the other untouched.
            IOControl.SetDio(0, 0, 0);
            Assert.Equal(1, IOControl.GetDio(0, out group0));
            IOControl.GetDio(1, out group1);
            Assert.Equal(0xA4u, group0);
            Assert.Equal(0x08u, group1);

            // Any byte channel other than 1 writes group 0.
            IOControl.SetDioByte(7, 0x11);
            IOControl.GetDio(0, out group0);
            Assert.Equal(0x11u, group0);
        }

        [Fact]
        public void AnalogInputsMapCallerChannelsToAdcInputs()
        {
            // Each analog input is read from a GALVEFEN_ADCn environment variable.
            Environment.SetEnvironmentVariable("GALVEFEN_ADC2", "77");
            Environment.SetEnvironmentVariable("GALVEFEN_ADC3", "1234");
            Environment.SetEnvironmentVariable("GALVEFEN_ADC9", "4095");
            uint value;
            // Caller channel 1 reads ADC3 and channel 7 reads ADC2, while channel 9 maps to ADC9,
            // so the mapping is not one-to-one by number.
            Assert.Equal(1, IOControl.GetAi(1, out value));
            Assert.Equal(1234u, value);
            IOControl.GetAi(7, out value);
            Assert.Equal(77u, value);
            IOControl.GetAi(9, out value);
            Assert.Equal(4095u, value);
        }

        [Fact]
        public void PwmSettingsReadBackThroughTheirGetters()
        {
            uint value;
            IOControl.SetPwmEnableTrig(1, 1);
            IOControl.SetPwmMode(3, 0xA);
            IOControl.SetPwmInverse(1, 1);
            IOControl.SetPwmClockDivide(3, 2);
            IOControl.SetPwmLoop(1, 7);
            IOControl.SetPwmPstn(5, 0x1234);
            IOControl.SetPwmOutReg(13, 0xDEADBEEF);

            // GetPwmStatus on channel 1 reports the enable trigger set just above, and every other
            // setter's value reads back unchanged, including a full 32-bit output register value.
            Assert.Equal(1, IOControl.GetPwmEnableTrig(1, out value));
            Assert.Equal(1u, value);
            IOControl.GetPwmStatus(1, out value);
            Assert.Equal(1u, value);
            IOControl.GetPwmMode(3, out value);
            Assert.Equal(0xAu, value);
            IOControl.GetPwmInverse(1, out value);
            Assert.Equal(1u, value);
            IOControl.GetPwmClockDivide(3, out value);
            Assert.Equal(2u, value);
            IOControl.GetPwmLoop(1, out value);
            Assert.Equal(7u, value);
            IOControl.GetPwmPstn(5, out value);
            Assert.Equal(0x1234u, value);
            IOControl.GetPwmOutReg(13, out value);
            Assert.Equal(0xDEADBEEFu, value);
        }

        [Fact]
        public void PwmFieldsOfOneWordStaySeparate()
        {
            uint value;
            // The neighbouring channels checked below must keep their power-on zeros, so no setter
            // writes bits that belong to another channel.
            IOControl.SetPwmMode(0, 3);
            IOControl.SetPwmInverse(3, 1);
            IOControl.SetPwmClockDivide(1, 1);
            IOControl.SetPwmPstn(4, 0x0102);

            IOControl.GetPwmMode(0, out value);
            Assert.Equal(3u, value);
            IOControl.GetPwmMode(3, out value);
            Assert.Equal(0u, value);
            IOControl.GetPwmInverse(1, out value);
            Assert.Equal(0u, value);
            IOControl.GetPwmClockDivide(1, out value);
            Assert.Equal(1u, value);
            IOControl.GetPwmPstn(5, out value);
            Assert.Equal(0u, value);
            IOControl.GetPwmPstn(4, out value);
            Assert.Equal(0x0102u, value);
        }

        [Fact]
        public void AnalogOutputWritesPairsSummingTo4095()
        {
            uint high, low;
            // SetAo(0, 1000) writes 1000 to position 0 and 4095 - 1000 = 3095 to position 1.
            Assert.Equal(1, IOControl.SetAo(0, 1000));
            IOControl.GetPwmPstn(0, out high);
            IOControl.GetPwmPstn(1, out low);
            Assert.Equal(1000u, high);
            Assert.Equal(3095u, low);

            // Channel 1 uses positions 4 and 5, and 5000 is clamped to 4095, leaving 0 for the low
            // position.
            IOControl.SetAo(1, 5000);
            IOControl.GetPwmPstn(4, out high);
            IOControl.GetPwmPstn(5, out low);
            Assert.Equal(4095u, high);
            Assert.Equal(0u, low);

            // Channel 2 is still accepted and returns 1.
            Assert.Equal(1, IOControl.SetAo(2, 10));
        }
    }
}
