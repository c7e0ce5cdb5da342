using UnityEngine;

/// <summary>
/// The scenes of the build: name, root object and root class, and the few objects holding scripts
/// that a scene has but no code creates or looks up. Tutorial has no root class in this source.
/// </summary>
public static class GameScenes
{
	public static void Register()
	{
		Host.RegisterScene( "Splash", "RootSplash", typeof( RootSplash ) );
		Host.RegisterScene( "Entry", "RootEntry", typeof( RootEntry ) );
		Host.RegisterScene( "Main", "RootMain", typeof( RootMain ),
			( "CommonView/time_reward", typeof( TimeReward.TimeReward ) ),
			( "CommonView/MobileAdPlayer", typeof( MobileAdPlayer.MobileAdPlayer ) ) );
		Host.RegisterScene( "Game", "RootGame", typeof( RootGame ) );
		Host.RegisterScene( "Tutorial", "RootTutorial", null );
	}
}
