using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host example: registers the scenes, loads the first one (Splash, as the build would) and
/// runs frames. One command a line from stdin turns into the taps, keys and waits of a phone:
///   call &lt;path&gt; &lt;Method&gt; [arg ...]   key &lt;KeyCode&gt;   wait &lt;seconds&gt;   show [&lt;path&gt;]
///   add &lt;Class&gt; [field=value ...]    pause    resume    quit
/// While no command is waiting, an interactive session runs frames at the phone's pace.
/// </summary>
public static class Program
{
	public static int Main( string[] args )
	{
		GameScenes.Register();
		Host.Reset();
		Host.LoadScene( args.Length > 0 ? args[0] : "Splash" );

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread( () =>
		{
			string line;
			while( ( line = Console.ReadLine() ) != null )
				lines.Add( line );
			lines.CompleteAdding();
		} );
		reader.IsBackground = true;
		reader.Start();

		while( !Host.Stopped )
		{
			string line;
			if( !lines.TryTake( out line, 33 ) )
			{
				if( lines.IsCompleted )
					break;
				if( !Console.IsInputRedirected )
					Host.Step();
				continue;
			}
			line = line.Trim();
			if( line.Length == 0 || line.StartsWith( "#" ) )
				continue;
			Console.WriteLine( "> " + line );
			try
			{
				if( !Run( line ) )
					break;
			}
			catch( Exception e )
			{
				Console.WriteLine( "! " + ( e.InnerException ?? e ).Message );
			}
		}
		if( Host.Stopped )
			Console.WriteLine( "player stopped: " + Host.StopReason );
		return 0;
	}

	static bool Run( string line )
	{
		List<string> words = new List<string>( line.Split( ' ', StringSplitOptions.RemoveEmptyEntries ) );
		string command = words[0];
		switch( command )
		{
			case "call":
				Call( words[1], words[2], words.GetRange( 3, words.Count - 3 ) );
				Host.Step();
				break;
			case "add":
				Dictionary<string, string> values = new Dictionary<string, string>();
				for( int i = 2; i < words.Count; i++ )
				{
					int eq = words[i].IndexOf( '=' );
					values[words[i].Substring( 0, eq )] = words[i].Substring( eq + 1 );
				}
				Host.AddSceneObject( words[1], values );
				Host.Step();
				break;
			case "key":
				Host.PressKey( (KeyCode)Enum.Parse( typeof( KeyCode ), words[1], true ) );
				Host.Step();
				break;
			case "wait":
				Host.Run( float.Parse( words[1], CultureInfo.InvariantCulture ) );
				break;
			case "show":
				Console.Write( ScreenPrinter.Show( words.Count > 1 ? words[1] : null ) );
				break;
			case "pause":
				Host.Pause( true );
				Host.Step();
				break;
			case "resume":
				Host.Pause( false );
				Host.Step();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine( "! unknown command: " + command );
				break;
		}
		return true;
	}

	/// <summary>
	/// What an NGUI button's onClick does: the method on a component of the object at the path,
	/// with the words turned into its parameter types (/path = that GameObject).
	/// </summary>
	static void Call( string path, string method, List<string> words )
	{
		GameObject go = GameObject.Find( path );
		foreach( Component c in go.GetComponents<Component>() )
		{
			for( Type t = c.GetType(); t != null && t != typeof( object ); t = t.BaseType )
			{
				foreach( MethodInfo mi in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					ParameterInfo[] ps = mi.GetParameters();
					if( mi.Name != method || ps.Length != words.Count )
						continue;
					object[] args = new object[ps.Length];
					for( int i = 0; i < ps.Length; i++ )
						args[i] = Convert( words[i], ps[i].ParameterType );
					Host.Call( path, method, args );
					return;
				}
			}
		}
		throw new MissingMethodException( "no component of " + path + " has " + method + " with " + words.Count + " argument(s)" );
	}

	static object Convert( string word, Type type )
	{
		if( word.StartsWith( "/" ) && type != typeof( string ) )
		{
			GameObject go = GameObject.Find( word );
			return type == typeof( GameObject ) ? go : type == typeof( Transform ) ? (object)go.transform : go.GetComponent( type );
		}
		if( type.IsEnum )
			return Enum.Parse( type, word, true );
		return System.Convert.ChangeType( word, type, CultureInfo.InvariantCulture );
	}
}
