using System.Reflection;

// The update check compares this with the version in the feed (FileVersionInfo of NavDesk.exe).
[assembly: AssemblyFileVersion("1.0.0.0")]
