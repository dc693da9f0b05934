// Starts the stand-ins of stubs/ (not the real services); each file says what it stands in for.
// Arguments: the SQL files to load, then --SqlUser=… --SqlPassword=… (settings may also come from the environment).
var sqlFiles = args.Where(a => a.EndsWith(".sql")).ToArray();
string Setting(string name) =>
  args.Where(a => a.StartsWith($"--{name}=")).Select(a => a.Substring(name.Length + 3)).FirstOrDefault()
  ?? Environment.GetEnvironmentVariable(name) ?? "";

await new SqlServerStandIn(sqlFiles, Setting("SqlUser"), Setting("SqlPassword")).Run();
