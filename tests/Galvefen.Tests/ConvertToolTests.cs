/*
 * Pins down how leniently ConvertTool turns text and objects into numbers, booleans and dates, and
 * how Win32Function splits values into bytes and words. Each assertion is a worked input with the
 * value it must give, so a change to the parsing rules shows up as a single failing case.
 */
using System;
using Galvefen;
using Xunit;

namespace Galvefen.Tests
{
    public class ConvertToolTests
    {
        [Fact]
        public void IntegersSkipSeparatorsAndStopAtTheFirstOtherCharacter()
        {
            // Spaces and commas are skipped, so " 1,234,567 " reads as 1234567. A trailing "px"
            // ends the number without failing it.
            Assert.Equal(1234567, ConvertTool.ToInt32(" 1,234,567 "));
            Assert.Equal(-12, ConvertTool.ToInt32("-12px"));
            Assert.Equal(0, ConvertTool.ToInt32(""));
            // Only one sign is taken: the second sign comes before any digit and stops the parse,
            // leaving 0.
            Assert.Equal(0, ConvertTool.ToInt32("+-5"));
            // A minus after digits counts as an other character, so "5-3" ends at 5.
            Assert.Equal(5, ConvertTool.ToInt32("5-3"));
        }

        [Fact]
        public void DoublesTakeOneLeadingCurrencySignOnePointAndOneExponent()
        {
            Assert.Equal(1234.5, ConvertTool.ToDouble("$1,234.5"));
            Assert.Equal(500, ConvertTool.ToDouble("₩500"));
            Assert.Equal(5, ConvertTool.ToDouble("5¥"));
            // A second point stops the number, so "1.2.3" keeps 1.2, and a second "e" in "1e3e4"
            // keeps 1e3 = 1000.
            Assert.Equal(1.2, ConvertTool.ToDouble("1.2.3"));
            Assert.Equal(1000, ConvertTool.ToDouble("1e3e4"));
            Assert.Equal(-0.25, ConvertTool.ToDouble("-2.5e-1"));
            // Text with no digits, even a lone sign, gives 0 rather than an exception.
            Assert.Equal(0, ConvertTool.ToDouble("abc"));
            Assert.Equal(0, ConvertTool.ToDouble("-"));
        }

        [Fact]
        public void ObjectsAreTrueWhenNonZeroOrTheTextTrue()
        {
            Assert.True(ConvertTool.ToBoolean((object) 1));
            Assert.False(ConvertTool.ToBoolean((object) (byte) 0));
            // Any non-zero number is true, so 0.5 counts even though it is below one.
            Assert.True(ConvertTool.ToBoolean((object) 0.5));
            // The text comparison ignores case, but only "true" itself counts, so "yes" is false.
            Assert.True(ConvertTool.ToBoolean((object) "tRuE"));
            Assert.False(ConvertTool.ToBoolean((object) "yes"));
            Assert.False(ConvertTool.ToBoolean((object) DateTime.Now));
        }

        [Fact]
        public void OnlyADateTimeObjectConvertsOtherwiseTheYear2000()
        {
            DateTime day = new DateTime(2024, 5, 6);
            Assert.Equal(day, ConvertTool.ToDateTime((object) day));
            // Text is never parsed as a date; anything that is not already a DateTime gives
            // 2000-01-01.
            Assert.Equal(new DateTime(2000, 1, 1), ConvertTool.ToDateTime((object) "2024-05-06"));
        }

        [Fact]
        public void ByteAndWordHelpersSplitValues()
        {
            // HIBYTE takes bits 8 to 15, so 0x1234 gives 0x12, and HIWORD takes the top 16 bits of
            // 0x12345678.
            Assert.Equal(0x12, Win32Function.HIBYTE(0x1234));
            Assert.Equal(0x34, Win32Function.LOBYTE(0x1234));
            Assert.Equal(0x1234, Win32Function.HIWORD(0x12345678));
            Assert.Equal(0x5678, Win32Function.LOWORD(0x12345678));
        }
    }
}
