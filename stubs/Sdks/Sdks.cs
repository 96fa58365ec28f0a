// Stand-ins for plug-ins whose namespaces the game imports without using anything in them: I2 Localization (I2.Loc), SimpleJSON
namespace I2.Loc { class Namespace { } }
namespace SimpleJSON { class Namespace { } }
