// Namespaces that this part's files name in `using` directives but take nothing from (their types
// are elsewhere in the game or were dropped). A namespace declared here, even empty, lets those
// directives resolve in this one assembly.
namespace LoginModule { }                   // Launcher/Start.cs
namespace Define { }                        // PelnoTra/VFX/MoveTouch.cs
namespace Proto { }                         // PelnoTra/RoleSkin.cs
namespace ResAutoBalance { }                // PelnoTra/SkinUtils.cs
namespace UeBasis { }                       // IxriNix/Gfx/UI3DPostProcessing.cs
namespace FGDTable { }                      // VFXiTweenSplicer.cs
namespace Client { }                        // VFXiTweenSplicer.cs
namespace FGOrigin { }                      // GCloudVoice/GCloudVoice.cs, PelnoTra/VFXLimit.cs
namespace FGOrigin.Util { }                 // PelnoTra/VFX/MoveTouch.cs
namespace FGOrigin.Animation { }            // PelnoTra/VFX/MoveTouch.cs
namespace FGOriginUpdate { }                // PelnoTra/VFX/MoveTouch.cs, PelnoTra/VFXLimit.cs
namespace FGOriginDynamicBatching { }       // PelnoTra/VFXLimit.cs
namespace Ares.Internal.JalvirenII { }      // ISOTiledMapRenderer.cs
namespace Common.LuaAssetBundle { }         // PelnoTra/SkinUtils.cs
namespace Common.Components { }             // PelnoTra/VFXLimit.cs
namespace IxriNix.ScriptableObjects { }     // PelnoTra/VFXLimit.cs
namespace PelroTo.AsyncInstantiate { }      // PelnoTra/VFXLimit.cs
namespace PelroTo.Timeline { }              // PelnoTra/VFXLimit.cs
