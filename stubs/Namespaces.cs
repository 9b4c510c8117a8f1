// Empty namespaces of libraries that the game's files name in a using and use nothing from.
namespace RSG { }
namespace TDTech { }
