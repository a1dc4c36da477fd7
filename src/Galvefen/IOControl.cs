/*
 * Wraps one shared driver handle on ADC1: for digital I/O, analog input and PWM. Open must come
 * first: before it, and after Close, every read returns 0 with a value of 0 and every write
 * returns 0. All requests go through CommonRead and CommonWrite, which send a channel or index in
 * the first buffer and data in the second, each as four little-endian bytes. They report 1 only
 * when the driver call returns 1. PWM getters fetch one packed 32-bit word by an EnumPwm index and
 * cut out the requested channel's field, while setters pass the channel straight through. SetAo
 * builds an analog output from a pair of opposite PWM positions after a one-time setup per
 * channel.
 */
namespace Galvefen
{
    public class IOControl
    {
        /// <summary>
        /// Request numbers passed to driver.LAST_CODE to form the command for DeviceIoControl.
        /// </summary>
        private const int IOCTL_GPIO_SET_ENABLE = 620;
        private const int IOCTL_GPIO_GET_IN_OUT_STATUS = 621;
        private const int IOCTL_GPIO_SET_IN_OUT_STATUS = 622;
        private const int IOCTL_GPIO_GET_VALUE_DIO = 623;
        private const int IOCTL_GPIO_SET_VALUE_DIO = 624;
        private const int IOCTL_GPIO_SET_VALUE_DIO_BYTE = 625;

        private const int IOCTL_TSADC_CHANNEL = 805;

        private const int IOCTL_PWM_GET_DATA_VALUE = 810;
        private const int IOCTL_PWM_SET_START_STOP = 811;
        private const int IOCTL_PWM_SET_MODE_VAL = 812;
        private const int IOCTL_PWM_SET_INVERSE_VAL = 813;
        private const int IOCTL_PWM_SET_CLOCK_DIVIDE_VAL = 814;
        private const int IOCTL_PWM_SET_LOOP_VAL = 815;
        private const int IOCTL_PWM_SET_PSTN_VAL = 816;
        private const int IOCTL_PWM_SET_OUT_REG_VAL = 817;

        /// <summary>
        /// Channel ids 0–3 used by the PWM getters to pick a bit field; other values fall into each
        /// getter's default case.
        /// </summary>
        private const int ENUM_PWM_A_CHANNEL = 0;
        private const int ENUM_PWM_B_CHANNEL = 1;
        private const int ENUM_PWM_C_CHANNEL = 2;
        internal const int ENUM_PWM_D_CHANNEL = 3;

        /// <summary>
        /// Shared by every method here; null means not open.
        /// </summary>
        static private DeviceDriverAccess driver = null;

        /// <summary>
        /// Calling Open again while a handle is open returns 1 without reapplying the DIO setup; it
        /// always returns 1.
        /// </summary>
        static public int Open()
        {
            if (driver != null)
                return 1;

            driver = new DeviceDriverAccess();
            driver.Open("ADC1:");

            // Applies mask 0xff to DIO group 0 and 0x00 to group 1 through the in/out-status
            // request, each time a handle is newly opened.
            SetDioOutputEnable(0, 0xff);
            SetDioOutputEnable(1, 0x00);

            return 1;
        }

        static public int Close()
        {
            if (driver == null)
                return 1;

            // Clearing the field lets a later Open create a fresh handle and apply the DIO masks
            // again.
            driver.Close();
            driver = null;
            return 1;
        }

        /// <summary>
        /// The channel is sent as bytes, so channel 259 goes out as 03 01 00 00 (hex). A reply of
        /// 34 12 00 00 is read back as 0x1234.
        /// </summary>
        static private int CommonRead(int def_no, int channel, out uint retnVal)
        {
            if (driver == null)
            {
                retnVal = 0;
                return 0;
            }

            int devCommand = driver.LAST_CODE(def_no);
            byte[] abOutBuffer = new byte[sizeof(int)];
            byte[] abInBuffer = new byte[sizeof(int)];
            int readBytes = 0;

            abOutBuffer[0] = (byte) (channel & 0xff);
            abOutBuffer[1] = (byte) ((channel >> 8) & 0xff);
            abOutBuffer[2] = (byte) ((channel >> 16) & 0xff);
            abOutBuffer[3] = (byte) ((channel >> 24) & 0xff);

            if (driver.DeviceIoControl(devCommand, abOutBuffer, abInBuffer, ref readBytes) == 1)
            {
                retnVal = (uint) ((abInBuffer[0] << 0) +
                                  (abInBuffer[1] << 8) +
                                  (abInBuffer[2] << 16) +
                                  (abInBuffer[3] << 24));
                return 1;
            }
            retnVal = 0;
            return 0;
        }

        /// <summary>
        /// For example, writeVal 400 (0x190) is sent as bytes 90 01 00 00 in the second buffer; the
        /// driver's reply is not read back.
        /// </summary>
        static private int CommonWrite(int def_no, int channel, uint writeVal)
        {
            if (driver == null)
                return 0;

            int devCommand = driver.LAST_CODE(def_no);
            byte[] abOutBuffer = new byte[sizeof(int)];
            byte[] abInBuffer = new byte[sizeof(int)];
            int readBytes = 0;

            abOutBuffer[0] = (byte) (channel & 0xff);
            abOutBuffer[1] = (byte) ((channel >> 8) & 0xff);
            abOutBuffer[2] = (byte) ((channel >> 16) & 0xff);
            abOutBuffer[3] = (byte) ((channel >> 24) & 0xff);

            abInBuffer[0] = (byte) (writeVal & 0xff);
            abInBuffer[1] = (byte) ((writeVal >> 8) & 0xff);
            abInBuffer[2] = (byte) ((writeVal >> 16) & 0xff);
            abInBuffer[3] = (byte) ((writeVal >> 24) & 0xff);

            if (driver.DeviceIoControl(devCommand, abOutBuffer, abInBuffer, ref readBytes) == 1)
            {
                return 1;
            }
            return 0;
        }

        static public int GetDioOutputEnable(int channel, out uint retnVal)
        {
            return CommonRead(IOCTL_GPIO_GET_IN_OUT_STATUS, channel, out retnVal);
        }

        static public int GetDio(int channel, out uint retnVal)
        {
            return CommonRead(IOCTL_GPIO_GET_VALUE_DIO, channel, out retnVal);
        }

        /// <summary>
        /// Maps caller channels to ADC inputs: 1 to 3, 2 to 4, 3 to 5, 9 to 9, and 0 or any other
        /// value to 2, so GetAi(7) reads input 2.
        /// </summary>
        static public int GetAi(int channel, out uint retnVal)
        {
            int iChannel;
            switch (channel)
            {
                case 1:
                    iChannel = 3;
                    break;
                case 2:
                    iChannel = 4;
                    break;
                case 3:
                    iChannel = 5;
                    break;
                case 9:
                    iChannel = 9;
                    break;
                case 0:
                default:
                    iChannel = 2;
                    break;
            }

            // retnVal holds the raw 32-bit reading as the driver returns it.
            return CommonRead(IOCTL_TSADC_CHANNEL, iChannel, out retnVal);
        }

        static public int SetDioOutputEnable(int channel, uint writeVal)
        {
            return CommonWrite(IOCTL_GPIO_SET_IN_OUT_STATUS, channel, writeVal);
        }

        static public int SetDio(int channel, int bitPos, uint writeVal)
        {
            // Channel 1 adds 256 to the bit position, so bit 3 of group 1 is sent as 259; any
            // other channel uses bitPos as is.
            int iPos = channel == 1 ? 256 + bitPos : bitPos;

            return CommonWrite(IOCTL_GPIO_SET_VALUE_DIO, iPos, writeVal);
        }

        static public int SetDioByte(int channel, uint writeVal)
        {
            // Any channel other than 1 is sent as 0.
            int iChannel = (channel == 1 ? 1 : 0);

            return CommonWrite(IOCTL_GPIO_SET_VALUE_DIO_BYTE, iChannel, writeVal);
        }

        /// <summary>
        /// Reads the ENUM_PwmSt word: channel A is bit 0, D is bit 3, and B, C or any other value
        /// read bit 1. The result is 0 or 1.
        /// </summary>
        static public int GetPwmStatus(int channel, out uint retnVal)
        {
            retnVal = 0;
            int index = (int) EnumPwm.ENUM_PwmSt;

            uint data;
            if (CommonRead(IOCTL_PWM_GET_DATA_VALUE, index, out data) == 1)
            {
                switch (channel)
                {
                    case ENUM_PWM_A_CHANNEL: retnVal = data & 0x01; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (data & 0x08) >> 3; break;
                    case ENUM_PWM_B_CHANNEL:
                    case ENUM_PWM_C_CHANNEL:
                    default:
                        retnVal = (data & 0x02) >> 1; break;
                }
            }
            else
                return 0;

            return 1;
        }

        /// <summary>
        /// Same bit layout as GetPwmStatus, but read from the ENUM_PwmEn word.
        /// </summary>
        static public int GetPwmEnableTrig(int channel, out uint retnVal)
        {
            retnVal = 0;
            int index = (int) EnumPwm.ENUM_PwmEn;

            uint data;
            if (CommonRead(IOCTL_PWM_GET_DATA_VALUE, index, out data) == 1)
            {
                switch (channel)
                {
                    case ENUM_PWM_A_CHANNEL: retnVal = data & 0x01; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (data & 0x08) >> 3; break;
                    case ENUM_PWM_B_CHANNEL:
                    case ENUM_PWM_C_CHANNEL:
                    default:
                        retnVal = (data & 0x02) >> 1;
                        break;
                }
            }
            else
                return 0;

            return 1;
        }

        /// <summary>
        /// Mode is a 4-bit field of the ENUM_PwmMode word: B at bits 4–7, D at bits 12–15, and
        /// every other channel value at bits 0–3. For data 0x3021, D gives 3, B gives 2 and A gives
        /// 1.
        /// </summary>
        static public int GetPwmMode(int channel, out uint retnVal)
        {
            retnVal = 0;
            int index = (int) EnumPwm.ENUM_PwmMode;

            uint data;
            if (CommonRead(IOCTL_PWM_GET_DATA_VALUE, index, out data) == 1)
            {
                switch (channel)
                {
                    case ENUM_PWM_B_CHANNEL: retnVal = (data & 0xf0) >> 4; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (data & 0xf000) >> 12; break;
                    case ENUM_PWM_C_CHANNEL:
                    default:
                        retnVal = (data & 0xf);
                        break;
                }
            }
            else
                return 0;

            return 1;
        }

        /// <summary>
        /// Inverse flags share the ENUM_PwmMode word with mode and clock divide: B is bit 17, D is
        /// bit 19, and any other channel is bit 16.
        /// </summary>
        static public int GetPwmInverse(int channel, out uint retnVal)
        {
            retnVal = 0;
            int index = (int) EnumPwm.ENUM_PwmMode;

            uint data;
            if (CommonRead(IOCTL_PWM_GET_DATA_VALUE, index, out data) == 1)
            {
                switch (channel)
                {
                    case ENUM_PWM_B_CHANNEL: retnVal = (data & 0x20000) >> 17; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (data & 0x80000) >> 19; break;
                    case ENUM_PWM_C_CHANNEL:
                    default:
                        retnVal = (data & 0x10000) >> 16;
                        break;
                }
            }
            else
                return 0;

            return 1;
        }

        /// <summary>
        /// A 2-bit field of the same ENUM_PwmMode word: B at bits 26–27, D at bits 30–31, others at
        /// bits 24–25. Data 0xC0000000 gives 3 for D and 0 for the rest.
        /// </summary>
        static public int GetPwmClockDivide(int channel, out uint retnVal)
        {
            retnVal = 0;
            int index = (int) EnumPwm.ENUM_PwmMode;

            uint data;
            if (CommonRead(IOCTL_PWM_GET_DATA_VALUE, index, out data) == 1)
            {
                switch (channel)
                {
                    case ENUM_PWM_B_CHANNEL: retnVal = (data & 0xc000000) >> 26; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (data & 0xc0000000) >> 30; break;
                    case ENUM_PWM_C_CHANNEL:
                    default:
                        retnVal = (data & 0x3000000) >> 24;
                        break;
                }
            }
            else
                return 0;

            return 1;
        }

        /// <summary>
        /// Same nibble layout as GetPwmMode, read from the ENUM_PwmLoop word.
        /// </summary>
        static public int GetPwmLoop(int channel, out uint retnVal)
        {
            retnVal = 0;
            int index = (int) EnumPwm.ENUM_PwmLoop;

            uint data;
            if (CommonRead(IOCTL_PWM_GET_DATA_VALUE, index, out data) == 1)
            {
                switch (channel)
                {
                    case ENUM_PWM_B_CHANNEL: retnVal = (data & 0xf0) >> 4; break;
                    case ENUM_PWM_D_CHANNEL: retnVal = (data & 0xf000) >> 12; break;
                    case ENUM_PWM_C_CHANNEL:
                    default:
                        retnVal = (data & 0xf);
                        break;
                }
            }
            else
                return 0;

            return 1;
        }

        /// <summary>
        /// Positions come in pairs packed into one 32-bit word, and the channel picks the word.
        /// Channels 1, 3, 5, 7, 13 and 15 then take the high 16 bits and all others the low 16. So
        /// channel 13 reads the high half of ENUM_PwmDPstn12, while channels 0, 1 and any unlisted
        /// value such as 8–11 use ENUM_PwmAPstn12.
        /// </summary>
        static public int GetPwmPstn(int channel, out uint retnVal)
        {
            retnVal = 0;
            int index = (int) EnumPwm.ENUM_PwmMode;
            switch (channel)
            {
                case 2:
                case 3:
                    index = (int) EnumPwm.ENUM_PwmAPstn34;
                    break;
                case 4:
                case 5:
                    index = (int) EnumPwm.ENUM_PwmBPstn12;
                    break;
                case 6:
                case 7:
                    index = (int) EnumPwm.ENUM_PwmBPstn34;
                    break;
                case 12:
                case 13:
                    index = (int) EnumPwm.ENUM_PwmDPstn12;
                    break;
                case 14:
                case 15:
                    index = (int) EnumPwm.ENUM_PwmDPstn34;
                    break;
                case 0:
                default:
                    index = (int) EnumPwm.ENUM_PwmAPstn12;
                    break;
            }

            uint data;
            if (CommonRead(IOCTL_PWM_GET_DATA_VALUE, index, out data) == 1)
            {
                switch (channel)
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                    case 13:
                    case 15:
                        retnVal = (data & 0xffff0000) >> 16;
                        break;
                    default:
                        retnVal = (data & 0xffff);
                        break;
                }
            }
            else
                return 0;

            return 1;
        }

        /// <summary>
        /// Maps each channel to its own output-register word and returns it whole; 0 and unlisted
        /// values such as 8–11 use ENUM_PwmOutRegA1.
        /// </summary>
        static public int GetPwmOutReg(int channel, out uint retnVal)
        {
            retnVal = 0;
            int index = (int) EnumPwm.ENUM_PwmMode;
            switch (channel)
            {
                case 1:
                    index = (int) EnumPwm.ENUM_PwmOutRegA2;
                    break;
                case 2:
                    index = (int) EnumPwm.ENUM_PwmOutRegA3;
                    break;
                case 3:
                    index = (int) EnumPwm.ENUM_PwmOutRegA4;
                    break;
                case 4:
                    index = (int) EnumPwm.ENUM_PwmOutRegB1;
                    break;
                case 5:
                    index = (int) EnumPwm.ENUM_PwmOutRegB2;
                    break;
                case 6:
                    index = (int) EnumPwm.ENUM_PwmOutRegB3;
                    break;
                case 7:
                    index = (int) EnumPwm.ENUM_PwmOutRegB4;
                    break;
                case 12:
                    index = (int) EnumPwm.ENUM_PwmOutRegD1;
                    break;
                case 13:
                    index = (int) EnumPwm.ENUM_PwmOutRegD2;
                    break;
                case 14:
                    index = (int) EnumPwm.ENUM_PwmOutRegD3;
                    break;
                case 15:
                    index = (int) EnumPwm.ENUM_PwmOutRegD4;
                    break;
                case 0:
                default:
                    index = (int) EnumPwm.ENUM_PwmOutRegA1;
                    break;
            }

            uint data;
            if (CommonRead(IOCTL_PWM_GET_DATA_VALUE, index, out data) == 1)
                retnVal = data;
            else
                return 0;

            return 1;
        }

        /// <summary>
        /// The setters pass channel to the driver without range checks; their result is
        /// CommonWrite's 1 or 0.
        /// </summary>
        static public int SetPwmEnableTrig(int channel, uint outVal)
        {
            return CommonWrite(IOCTL_PWM_SET_START_STOP, channel, outVal);
        }

        static public int SetPwmMode(int channel, uint outVal)
        {
            return CommonWrite(IOCTL_PWM_SET_MODE_VAL, channel, outVal);
        }

        static public int SetPwmInverse(int channel, uint outVal)
        {
            return CommonWrite(IOCTL_PWM_SET_INVERSE_VAL, channel, outVal);
        }

        static public int SetPwmClockDivide(int channel, uint outVal)
        {
            return CommonWrite(IOCTL_PWM_SET_CLOCK_DIVIDE_VAL, channel, outVal);
        }

        static public int SetPwmLoop(int channel, uint outVal)
        {
            return CommonWrite(IOCTL_PWM_SET_LOOP_VAL, channel, outVal);
        }

        static public int SetPwmPstn(int channel, uint outVal)
        {
            return CommonWrite(IOCTL_PWM_SET_PSTN_VAL, channel, outVal);
        }

        static public int SetPwmOutReg(int channel, uint outVal)
        {
            return CommonWrite(IOCTL_PWM_SET_OUT_REG_VAL, channel, outVal);
        }

        /// <summary>
        /// One flag each for analog output channels 0 and 1, set after that channel's PWM setup and
        /// never cleared.
        /// </summary>
        static bool[] bInitAo = new bool[2];

        /// <summary>
        /// Ignores channels outside 0–1. Otherwise it sets mode 1, clock divide 0 and inverse 0
        /// before the start write, once per channel.
        /// </summary>
        static private void InitAo(int channel)
        {
            if (channel < 0 || channel > 1)  //PWD-A & AFE D/A -B
                return;

            if (bInitAo[channel])
                return;

            SetPwmMode(channel, 1);
            SetPwmClockDivide(channel, 0);
            SetPwmInverse(channel, 0);
            SetPwmEnableTrig(channel, 1);
            bInitAo[channel] = true;
        }

        // (0 ~ 4095)
        static public int SetAo(int channel, uint outVal)
        {
            // Channel 0 drives positions 0 and 1 (the A pair) and channel 1 drives positions 4 and
            // 5 (the B pair), each pair summing to 4095. outVal 1000 writes 1000 and 3095, and
            // 5000 is clamped to 4095 and 0. Other channels write nothing, and 1 is returned in
            // every case.
            InitAo(channel);

            if (outVal > 4095)
                outVal = 4095;

            if (channel == 0)
            {
                SetPwmPstn(0, outVal);
                SetPwmPstn(1, 4095 - outVal);
            }
            else if (channel == 1)
            {
                SetPwmPstn(4, outVal);
                SetPwmPstn(5, 4095 - outVal);
            }

            return 1;
        }

        /// <summary>
        /// The ordinal values are what the driver receives as the read index, from ENUM_PwmSt at 0
        /// up to ENUM_PwmOutRegD4 at 27, so inserting or reordering members changes the requests.
        /// </summary>
        private enum EnumPwm
        {
            ENUM_PwmSt = 0,
            ENUM_PwmEn,
            ENUM_PwmMode,
            ENUM_PwmLoop,
            ENUM_PwmAPstn12,
            ENUM_PwmAPstn34,
            ENUM_PwmBPstn12,
            ENUM_PwmBPstn34,
            ENUM_PwmCPstn12,
            ENUM_PwmCPstn34,
            ENUM_PwmDPstn12,
            ENUM_PwmDPstn34,

            /// <summary>
            /// The output-register indices start at 12, right after the four state words and eight
            /// position words.
            /// </summary>
            ENUM_PwmOutRegA1,
            ENUM_PwmOutRegA2,
            ENUM_PwmOutRegA3,
            ENUM_PwmOutRegA4,
            ENUM_PwmOutRegB1,
            ENUM_PwmOutRegB2,
            ENUM_PwmOutRegB3,
            ENUM_PwmOutRegB4,
            ENUM_PwmOutRegC1,
            ENUM_PwmOutRegC2,
            ENUM_PwmOutRegC3,
            ENUM_PwmOutRegC4,
            ENUM_PwmOutRegD1,
            ENUM_PwmOutRegD2,
            ENUM_PwmOutRegD3,
            ENUM_PwmOutRegD4
        }
    }
}
