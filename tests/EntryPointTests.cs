/*
 * Asserts the return codes of the JM3 entry points across sessions, programmer identity, settings,
 * project file slots, operations, target I/O, serial data and error paths. Each test starts with
 * JM_EXIT to clear state left by earlier tests and writes a fresh temporary .jmo file that Dispose
 * deletes.
 */
using System.Text;
using WindowsFormsApp1;
using Xunit;

// The stand-in keeps one state per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EntryPointTests : IDisposable
{
    readonly string projectFile = Path.Combine(Path.GetTempPath(), $"jm3-{Guid.NewGuid():N}.jmo");

    public EntryPointTests()
    {
        JM3.JM_EXIT();
        File.WriteAllText(projectFile, "project");
    }

    public void Dispose() => File.Delete(projectFile);

    /// <summary>
    /// Builds the zero-terminated ASCII bytes passed as names and paths; Text("") is a lone zero
    /// byte.
    /// </summary>
    static byte[] Text(string text) => Encoding.ASCII.GetBytes(text + "\0");

    /// <summary>
    /// Program-mode logon, download into slot 0 of programmer 0, then open, as the operation and
    /// error tests need before JM_START.
    /// </summary>
    void LogOnAndOpenProject()
    {
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_PROGRAM, null));
        Assert.Equal(JM3.OK, JM3.JM_DOWNLOAD(0, 0, Text(projectFile)));
        Assert.Equal(JM3.OK, JM3.JM_OPENJMO(0, 0));
    }

    [Fact]
    public void Session_LogOffKeepsStateAndExitClearsIt()
    {
        Assert.NotEqual(0u, JM3.JM_VER());
        // Baud rate 0 is refused, 115200 accepted, and a PROG_ code given as the logon mode is
        // refused.
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_BAUDRATE(0));
        Assert.Equal(JM3.OK, JM3.JM_BAUDRATE(115200));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_LOGON(JM3.PROG_AUTO, null));
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_MONITOR, null));
        Assert.Equal(JM3.OK, JM3.JM_SETNAME(1, Text("line1")));
        Assert.Equal(JM3.OK, JM3.JM_LOGOFF());
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_MONITOR, null));
        // JM_NAME gives the name's length: "line1" is 5, kept across LOGOFF, but 0 after JM_EXIT.
        Assert.Equal(5u, JM3.JM_NAME(1));
        Assert.Equal(JM3.OK, JM3.JM_EXIT());
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_MONITOR, null));
        Assert.Equal(0u, JM3.JM_NAME(1));
    }

    [Fact]
    public void Identity_EachProgrammerReportsItsOwnState()
    {
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_PROGRAM, null));
        // Programmers 0 and 3 must differ in serial number; after logon, name, counter and status
        // are 0 and the last error is OK.
        Assert.NotEqual(JM3.JM_SNO(0), JM3.JM_SNO(3));
        Assert.NotEqual(0u, JM3.JM_VERSION(0));
        Assert.Equal(JM3.MODE_PROGRAM, JM3.JM_MODE(2));
        Assert.Equal(0u, JM3.JM_NAME(0));
        Assert.Equal(0u, JM3.JM_COUNTER(0));
        Assert.Equal(0u, JM3.JM_JM(0));
        Assert.Equal(JM3.OK, JM3.JM_LASTERROR(0));
    }

    [Fact]
    public void SetUp_KeepsSettingsAndRefusesBadOnes()
    {
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_MONITOR, null));
        Assert.Equal(JM3.OK, JM3.JM_SETNAME(0, Text("station")));
        // 7 is the length of "station"; an empty name and a null password are refused.
        Assert.Equal(7u, JM3.JM_NAME(0));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_SETNAME(0, Text("")));
        Assert.Equal(JM3.OK, JM3.JM_SETPASSWORD(0, Text("secret")));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_SETPASSWORD(0, null));
        // Slot 1 cannot be the auto file until a project is downloaded into it.
        Assert.Equal(JM3.ERROR_FILE_NOT_FOUND, JM3.JM_SETAUTOFILE(0, 1));
        Assert.Equal(JM3.OK, JM3.JM_DOWNLOAD(0, 1, Text(projectFile)));
        Assert.Equal(JM3.OK, JM3.JM_SETAUTOFILE(0, 1));
        Assert.Equal(JM3.OK, JM3.JM_MESSAGE(0, JM3.PROG_WAIT_KEY));
        Assert.Equal(JM3.OK, JM3.JM_POWER(0, JM3.PROG_POWERON, 33));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_POWER(0, JM3.PROG_AUTO, 33));
        Assert.Equal(JM3.OK, JM3.JM_WRITELOG(1));
    }

    [Fact]
    public void ProjectFiles_DownloadListDeleteAndFormat()
    {
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_MONITOR, null));
        Assert.Equal(JM3.OK, JM3.JM_DOWNLOAD(0, 2, Text(projectFile)));
        Assert.Equal(JM3.OK, JM3.JM_FILE(0, 2));
        Assert.Equal(JM3.ERROR_FILE_NOT_FOUND, JM3.JM_FILE(0, 3));
        var name = new byte[260];
        Assert.Equal(JM3.OK, JM3.JM_FID(0, 2, name));
        // JM_FID writes the bare file name without its directory; the rest of the zeroed buffer is
        // trimmed off.
        Assert.Equal(Path.GetFileName(projectFile), Encoding.ASCII.GetString(name).TrimEnd('\0'));
        Assert.Equal(JM3.OK, JM3.JM_OPENJMO(0, 2));
        Assert.Equal(JM3.OK, JM3.JM_CLOSEJMO(0));
        Assert.Equal(JM3.OK, JM3.JM_DELETE(0, 2));
        Assert.Equal(JM3.ERROR_FILE_NOT_FOUND, JM3.JM_DELETE(0, 2));
        Assert.Equal(JM3.OK, JM3.JM_DOWNLOAD(0, 7, Text(projectFile)));
        // JM_FORMAT clears slot 7 as well, so opening it afterwards fails.
        Assert.Equal(JM3.OK, JM3.JM_FORMAT(0));
        Assert.Equal(JM3.ERROR_FILE_NOT_FOUND, JM3.JM_OPENJMO(0, 7));
        File.WriteAllText(projectFile, "");
        Assert.Equal(JM3.ERROR_JMO_FILE, JM3.JM_DOWNLOAD(0, 0, Text(projectFile)));
    }

    [Fact]
    public void Operation_EndsOkAndCountsUntilReset()
    {
        LogOnAndOpenProject();
        Assert.Equal(JM3.OK, JM3.JM_START(0, JM3.PROG_AUTO));
        // PROG_AUTO leaves exactly the bOK bit; the PROG_VERIFY run brings the counter to 2, so
        // JM_START and JM_RUN both count.
        Assert.Equal(JM3.bOK, JM3.JM_JM(0));
        Assert.Equal(JM3.OK, JM3.JM_RUN(0, JM3.PROG_VERIFY));
        Assert.Equal(2u, JM3.JM_COUNTER(0));
        // After JM_RESET the status is 0 and JM_START fails with ERROR_JMO_FILE, while the counter
        // stays at 2.
        Assert.Equal(JM3.OK, JM3.JM_RESET(0));
        Assert.Equal(0u, JM3.JM_JM(0));
        Assert.Equal(JM3.ERROR_JMO_FILE, JM3.JM_START(0, JM3.PROG_AUTO));
        Assert.Equal(2u, JM3.JM_COUNTER(0));
    }

    [Fact]
    public void TargetIo_ReadsBackWhatWasWrittenPerProgrammerPortAndAddress()
    {
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_PROGRAM, null));
        // 0xA5 reads back only at port 3, address 255 of programmer 0; address 254 and programmer
        // 1 read 0, and port 4 or address 256 is refused.
        Assert.Equal(JM3.OK, JM3.JM_WRITEIO(0, 3, 255, 0xA5));
        Assert.Equal(0xA5u, JM3.JM_READIO(0, 3, 255));
        Assert.Equal(0u, JM3.JM_READIO(0, 3, 254));
        Assert.Equal(0u, JM3.JM_READIO(1, 3, 255));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_WRITEIO(0, 4, 0, 1));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_READIO(0, 0, 256));
    }

    [Fact]
    public void Serial_TakesOneTo16Bytes()
    {
        Assert.Equal(JM3.OK, JM3.JM_LOGON(JM3.MODE_PROGRAM, null));
        // 16 bytes pass, while 0 and 17 fail even with a 17-byte buffer.
        Assert.Equal(JM3.OK, JM3.JM_SERIAL(0, 0x100, 16, new byte[16]));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_SERIAL(0, 0x100, 0, new byte[16]));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_SERIAL(0, 0x100, 17, new byte[17]));
    }

    [Fact]
    public void ErrorPaths_ReturnTheirCodesAndAreKept()
    {
        // With no session after JM_EXIT, JM_JM and JM_START both return ERROR_CONNECT.
        Assert.Equal(JM3.ERROR_CONNECT, JM3.JM_JM(0));
        Assert.Equal(JM3.ERROR_CONNECT, JM3.JM_START(0, JM3.PROG_AUTO));

        LogOnAndOpenProject();
        // Codes just outside PROG_NULL to PROG_FINISH are unknown commands; the error is kept for
        // JM_LASTERROR and the status turns bNG.
        Assert.Equal(JM3.ERROR_UNKNOWN_COMMAND, JM3.JM_START(0, JM3.PROG_NULL - 1));
        Assert.Equal(JM3.ERROR_UNKNOWN_COMMAND, JM3.JM_LASTERROR(0));
        Assert.Equal(JM3.bNG, JM3.JM_JM(0));
        Assert.Equal(JM3.ERROR_UNKNOWN_COMMAND, JM3.JM_RUN(0, JM3.PROG_FINISH + 1));

        // A missing source file replaces the kept error with ERROR_FILE_NOT_FOUND.
        Assert.Equal(JM3.ERROR_FILE_NOT_FOUND, JM3.JM_DOWNLOAD(0, 1, Text(projectFile + ".missing")));
        Assert.Equal(JM3.ERROR_FILE_NOT_FOUND, JM3.JM_LASTERROR(0));

        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_JM(4));
        Assert.Equal(JM3.ERROR_PARAMETER, JM3.JM_FILE(0, 8));
    }
}
