// The code calls the log as Logger.Log.X with only Quanevel.Common.Utility imported; this alias names the
// namespace that holds Log (039/src/Logger/Log.cs).
global using Logger = Quanevel.Common.Utility.Logger;
