// Stands in for namespaces the code only imports, using none of their members: UnityEngine.SceneManagement,
// UnityEngine.Rendering, Rotorz.Games.Collections, Rotorz.Games.Reflection (Rotorz's editor list and type-reference
// helpers) and UnityStandardAssets.ImageEffects (Unity's Standard Assets image effects). One empty marker type each
// makes the namespace exist.
namespace UnityEngine.SceneManagement { public static class ImportedOnly { } }

namespace UnityEngine.Rendering { public static class ImportedOnly { } }

namespace Rotorz.Games.Collections { public static class ImportedOnly { } }

namespace Rotorz.Games.Reflection { public static class ImportedOnly { } }

namespace UnityStandardAssets.ImageEffects { public static class ImportedOnly { } }
