/*
 * Declares the managed entry points into the native JM_USB.dll, plus the numeric codes that its
 * calls return or pass to a call-back. Each extern method is a bare P/Invoke stub. Calling one
 * loads the DLL on first use, passes uint arguments by value and byte arrays as a pointer to their
 * first element, and returns the native uint result unchanged. The class has no fields, so nothing
 * is shared between calls on the managed side. Callers compare the values they get back with the
 * constants below.
 */
using System.Runtime.InteropServices;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The class has no access modifier, so it is internal and visible only inside this assembly.
    /// Every member is static or const, so it is never instantiated.
    /// </summary>
    class JM3
    {

        /************************************/
        /* JM_USB.dll Interface Definitions */
        /************************************/

        //*** Status Code (For call-back) ***
        public const uint OK               =  0;
        /// <summary>
        /// Codes 1 to 10 follow OK without gaps, and the next group starts at 20. A reported value
        /// from 11 to 19 therefore matches none of the names here and needs a default branch in any
        /// switch over these codes.
        /// </summary>
        public const uint ERROR_MONI       =  1;
        public const uint ERROR_ALGO       =  2;
        public const uint ERROR_RTC        =  3;
        public const uint ERROR_FLASH_FORMAT= 4;
        public const uint ERROR_FLASH_TF   =  5;
        public const uint ERROR_FPGA_ID    =  6;
        public const uint ERROR_FPGA_CFG   =  7;
        public const uint ERROR_FPGA_IP    =  8;
        public const uint ERROR_FLASH_ID   =  9;
        public const uint ERROR_FLASH_CFG  = 10;

        /// <summary>
        /// This group covers 20 to 24. Values 25 to 30 are unassigned before the PROG_ block starts
        /// at 31.
        /// </summary>
        public const uint ERROR_CHIPTYPE   = 20;
        public const uint ERROR_PROGID     = 21;
        public const uint ERROR_COUNTER    = 22;
        public const uint ERROR_AES        = 23;
        public const uint ERROR_CHKSUM     = 24;

        /// <summary>
        /// PROG_ codes run from 31 to 63 in steps of one across both blocks, so a range test such
        /// as value &gt;= PROG_NULL &amp;&amp; value &lt;= PROG_FINISH picks out all of them.
        /// </summary>
        public const uint PROG_NULL        = 31;
        public const uint PROG_WAIT_KEY    = 32;
        public const uint PROG_AUTO        = 33;
        public const uint PROG_TEST_PIN    = 34;
        public const uint PROG_CONNECT     = 35;
        public const uint PROG_RESTORE     = 36;
        public const uint PROG_ERASE       = 37;
        public const uint PROG_WRITE       = 38;
        public const uint PROG_READ        = 39;
        public const uint PROG_VERIFY      = 40;
        public const uint PROG_PROTECT     = 41;
        public const uint PROG_UNPROTECT   = 42;
        public const uint PROG_BLANKCHECK  = 43;
        public const uint PROG_CTRL        = 44;

        public const uint PROG_EPROM       = 45;
        public const uint PROG_BOOTLOAD    = 46;
        public const uint PROG_ATE         = 47;
        public const uint PROG_SVF         = 48;
        public const uint PROG_IDCODE      = 49;
        public const uint PROG_CHECK_OPT   = 50;
        public const uint PROG_PIO         = 51;
        public const uint PROG_WRITE_OPT   = 52;
        public const uint PROG_READ_OPT    = 53;
        public const uint PROG_TEST        = 54;
        public const uint PROG_USER_ID0    = 55;
        public const uint PROG_USER_ID1    = 56;
        public const uint PROG_USER_ID2    = 57;
        public const uint PROG_EXECUTE     = 58;
        public const uint PROG_JMO_NO      = 59;
        public const uint PROG_DOWNLOAD    = 60;
        public const uint PROG_POWERON     = 61;
        public const uint PROG_POWEROFF    = 62;
        public const uint PROG_FINISH      = 63;

        /// <summary>
        /// This error block covers 70 to 79, after an unassigned gap from 64 to 69. Because it is
        /// disjoint from 1 to 24, a value's range alone tells which group it belongs to.
        /// </summary>
        public const uint ERROR_CONNECT    = 70;
        public const uint ERROR_PARAMETER  = 71;
        public const uint ERROR_FILE_NOT_FOUND = 72;
        public const uint ERROR_READ_FILE  = 73;
        public const uint ERROR_WRITE_FILE = 74;
        public const uint ERROR_TOO_MANY_COMMAND  = 75;
        public const uint ERROR_UNKNOWN_COMMAND = 76;
        public const uint ERROR_JMO_FILE        = 77;
        public const uint ERROR_JMO_DOWNLOAD    = 78;
        public const uint ERROR_UNKNOWN         = 79;
        /// <summary>
        /// The mode values come straight after the last error code and share its uint space, so one
        /// switch can separate modes from errors.
        /// </summary>
        public const uint MODE_MONITOR          = 80;
        public const uint MODE_PROGRAM          = 81;

        /// <summary>
        /// These three are single bits (1, 2 and 4), unlike the sequential codes above. Test them
        /// with a mask such as (value &amp; bOK) != 0, not with equality. For example, 0x03 carries
        /// both bBUSY and bOK.
        /// </summary>
        public const uint bBUSY                 = 0x01;
        public const uint bOK                   = 0x02;
        public const uint bNG                   = 0x04;


        /// <summary>
        /// Cdecl makes the caller remove the arguments from the stack. It must match how the DLL
        /// exports each function, or the stack is unbalanced on return. A missing DLL raises
        /// DllNotFoundException, and a name the DLL does not export raises
        /// EntryPointNotFoundException, at the first call.
        /// </summary>
        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_VER();

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_BAUDRATE(uint BAUDRATE);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_CLOSEJMO(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_COUNTER(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_DELETE(uint JMNO, uint N);

        /// <summary>
        /// No length goes with p, so the array must be at least as long as the native side reads. A
        /// null array reaches the DLL as a null pointer.
        /// </summary>
        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_DOWNLOAD(uint JMNO, uint F, byte[] p);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_EXIT();

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_FID(uint JMNO, uint F, byte[] p);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_FILE(uint JMNO, uint F);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_FORMAT(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_JM(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_LASTERROR(uint JMNO);

        /// <summary>
        /// JM_LOGOFF, JM_LOGON, JM_VER, JM_EXIT, JM_BAUDRATE and JM_WRITELOG take no JMNO argument.
        /// Every other import takes JMNO as its first argument.
        /// </summary>
        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_LOGOFF();

        /// <summary>
        /// p is a byte array rather than a string, so its bytes are passed exactly as given. Any
        /// text encoding or terminating zero must be placed in the array by the caller.
        /// </summary>
        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_LOGON(uint M, byte[] p);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_MESSAGE(uint JMNO, uint P);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_MODE(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_NAME(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_OPENJMO(uint JMNO, uint N);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_POWER(uint JMNO, uint P, uint V);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_READIO(uint JMNO, uint P, uint A);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_RESET(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_RUN(uint JMNO, uint P);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_SERIAL(uint JMNO, uint P, uint L, byte[] p);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_SETAUTOFILE(uint JMNO, uint N);

        /// <summary>
        /// As with JM_LOGON, no marshalling of text takes place here. The caller builds the byte
        /// content and sizes the array.
        /// </summary>
        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_SETNAME(uint JMNO, byte[] p);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_SETPASSWORD(uint JMNO, byte[] p);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_SNO(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_START(uint JMNO, uint P);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_VERSION(uint JMNO);

        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_WRITEIO(uint JMNO, uint P, uint A, uint D);

        /// <summary>
        /// The uint p is passed by value like every other scalar here. The returned uint is handed
        /// back as is, without any check on the managed side.
        /// </summary>
        [DllImport("JM_USB.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static uint JM_WRITELOG(uint p);

    }

}
