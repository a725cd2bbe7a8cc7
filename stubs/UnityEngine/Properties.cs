// Stand-in for the Unity engine (not the real thing): lets the player and the tests set what the
// engine's editor would (scene settings, particle timing).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Player")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
