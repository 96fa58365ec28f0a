// Stand-ins for the game's SDK plug-ins (see README)
namespace I2.Loc { }
