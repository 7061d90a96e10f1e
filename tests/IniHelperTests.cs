/*
 * Tests the static INI helper against a temporary file with a random name, which Dispose deletes
 * after each test. Each test either seeds the file or builds it through writes, then checks the
 * returned values or the exact file text.
 */
using System;
using System.IO;
using StaticCode;
using Xunit;

public class IniHelperTests : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");

    public void Dispose() => File.Delete(_path);

    [Fact]
    public void ReadGivesTheValueOrTheDefault()
    {
        // Spaces around the key and the value are trimmed on read, and a 2000-character value
        // comes back cut to 1023 characters.
        File.WriteAllText(_path, "; comment\n[s]\n  k  =  v w  \nlong=" + new string('x', 2000) + "\n");
        Assert.Equal("v w", IniHelper.M_Read("s", "k", "d", _path));
        Assert.Equal(1023, IniHelper.M_Read("s", "long", "d", _path).Length);
        Assert.Equal("d", IniHelper.M_Read("s", "missing", "d", _path));
        Assert.Equal("d", IniHelper.M_Read("missing", "k", "d", _path));
        Assert.Equal("d", IniHelper.M_Read("s", "k", "d", _path + ".missing"));
        // A null default yields an empty string, not null.
        Assert.Equal("", IniHelper.M_Read("s", "missing", null, _path));
    }

    [Fact]
    public void ReadWithKeyNullListsTheKeyNames()
    {
        File.WriteAllText(_path, "[s]\na=1\n名称=2\n[t]\nc=3\n");
        Assert.Equal("a\0名称\0", IniHelper.M_Read("s", null, "", _path));
    }

    [Fact]
    public void WriteCreatesTheFileAndUpdatesOrAddsKeysAndSections()
    {
        Assert.NotEqual(0, IniHelper.M_Write("s", "k", "1", _path));
        Assert.NotEqual(0, IniHelper.M_Write("s", "k", "2", _path));
        Assert.NotEqual(0, IniHelper.M_Write("t", "名称", "值", _path));
        Assert.NotEqual(0, IniHelper.M_Write("s", "j", "3", _path));
        // Rewriting k updates it in place. A new key in an existing section goes after that
        // section's last key, and a new section is appended.
        Assert.Equal("[s]\nk=2\nj=3\n[t]\n名称=值\n", File.ReadAllText(_path));
        Assert.Equal("值", IniHelper.M_Read("t", "名称", "", _path));
    }

    [Fact]
    public void WriteIntoAMissingFolderReturnsZero()
    {
        // This test never creates _path, so the folder in this path does not exist, and the write
        // returns 0.
        Assert.Equal(0, IniHelper.M_Write("s", "k", "v", Path.Combine(_path, "x.ini")));
    }

    [Fact]
    public void DeleteKeyKeepsTheRestOfTheSection()
    {
        File.WriteAllText(_path, "[s]\na=1\n; note\n\nb=2\n[t]\na=3\n");
        Assert.NotEqual(0, IniHelper.M_DeleteKey("s", "a", _path));
        Assert.Equal("[s]\n; note\n\nb=2\n[t]\na=3\n", File.ReadAllText(_path));
    }

    [Fact]
    public void DeleteSectionKeepsTheOtherSections()
    {
        File.WriteAllText(_path, "[s]\na=1\n[t]\nb=2\n");
        Assert.NotEqual(0, IniHelper.M_DeleteSection("s", _path));
        Assert.Equal("[t]\nb=2\n", File.ReadAllText(_path));
    }

    [Fact]
    public void BlankFilePathUsesTheDefaultFile()
    {
        // A blank, whitespace-only or omitted path falls back to G_IniFileName.
        IniHelper.G_IniFileName = _path;
        IniHelper.M_Write("s", "k", "v", " ");
        IniHelper.M_Write("t", "k", "v");
        Assert.Equal("v", IniHelper.M_Read("s", "k", "d", ""));
        IniHelper.M_DeleteKey("s", "k", "\t");
        IniHelper.M_DeleteSection("t");
        // The [s] header remains after its only key is deleted.
        Assert.Equal("[s]\n", File.ReadAllText(_path));
    }
}
