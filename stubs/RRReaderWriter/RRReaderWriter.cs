// Stand-in for the RRReaderWriter library (Windows registry access) that LevelLoader.cs and
// XmlSceneLoader.cs import: they use none of its types, so an empty namespace lets them build.
// It is compiled into the game's assembly (see Assembly-CSharp.csproj).
namespace RRReaderWriter.Windows
{
}
