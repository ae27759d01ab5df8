// Stand-ins for namespaces the scripts import but use nothing from: I2 Localization, a state-machine library, the maker's inspector, store-screen, audio and in-app purchase libraries.
namespace I2.Loc { }
namespace FSM { }
namespace FuzzyFullInspector { }
namespace Stores { }
namespace FFAudio { }
namespace FuzzNetClient.Store.InAppPurchasing { }
