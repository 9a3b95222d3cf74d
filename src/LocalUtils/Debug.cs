// The alias target of `using Debug = LocalUtils.Debug;` (LevelBuilder.cs, WarriorData.cs), which
// call nothing through it. A class of that name would make `Debug` ambiguous in the files that
// import both UnityEngine and LocalUtils, so it is a namespace.
namespace LocalUtils.Debug
{
}
