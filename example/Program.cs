/*
 * Writes three keys, reads a stored value, a missing key's default and the key names of [app],
 * then deletes one key and the [db] section, printing each call's result.
 */
using System;
using System.IO;
using StaticCode;

// The library's example: every call goes to the INI file named by the first argument.
IniHelper.G_IniFileName = Path.GetFullPath(args[0]);
Console.WriteLine("M_Write [app] name: " + IniHelper.M_Write("app", "name", "示例程序"));
Console.WriteLine("M_Write [app] version: " + IniHelper.M_Write("app", "version", "1.0"));
Console.WriteLine("M_Write [db] host: " + IniHelper.M_Write("db", "host", "localhost"));
Console.WriteLine("M_Read [app] name: " + IniHelper.M_Read("app", "name", ""));
Console.WriteLine("M_Read [app] missing: " + IniHelper.M_Read("app", "missing", "(default)"));
// A null key returns the key names, each ending in a NUL, so the NULs become spaces for printing.
Console.WriteLine("M_Read [app] key names: " + IniHelper.M_Read("app", null, "").Replace('\0', ' '));
Console.WriteLine("M_DeleteKey [app] version: " + IniHelper.M_DeleteKey("app", "version"));
Console.WriteLine("M_DeleteSection [db]: " + IniHelper.M_DeleteSection("db"));
