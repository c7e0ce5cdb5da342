/*
 * Renders the scene as indented text for the `show` command, one line per active object. Show
 * picks the roots (every entry of Host.Roots, or the object Host.Find returns for the path), Print
 * walks each subtree depth first, and Values turns the object's components into key=value pieces.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// What `show` prints: the active objects under a path with their label texts, sprite names,
/// positions and values, then what OnGUI drew.
/// </summary>
public static class ScreenPrinter
{
	public static string Show( string path )
	{
		StringBuilder sb = new StringBuilder();
		// A null or empty path prints every root, and an unknown path prints a note instead of
		// throwing.
		if( string.IsNullOrEmpty( path ) )
		{
			foreach( GameObject root in Host.Roots )
				Print( root.transform, 0, sb );
		}
		else
		{
			GameObject go = Host.Find( path );
			if( go == null )
				sb.AppendLine( "(no object at " + path + ")" );
			else
				Print( go.transform, 0, sb );
		}
		// GUI lines come after the tree, with newlines escaped as \n so each entry stays on one
		// line.
		foreach( string line in Host.GuiLines )
			sb.AppendLine( "[GUI] " + line.Replace( "\n", "\\n" ) );
		return sb.ToString();
	}

	static void Print( Transform t, int depth, StringBuilder sb )
	{
		// activeSelf checks only this object's own flag, and returning here also skips the whole
		// subtree.
		if( !t.gameObject.activeSelf )
			return;
		sb.Append( ' ', depth * 2 ).Append( t.name );
		Vector3 p = t.localPosition;
		// A zero local position is left out; other positions print with up to two decimals, as in
		// @(1.5,-3,0).
		if( p != Vector3.zero )
			sb.Append( string.Format( CultureInfo.InvariantCulture, " @({0:0.##},{1:0.##},{2:0.##})", p.x, p.y, p.z ) );
		foreach( string value in Values( t.gameObject ) )
			sb.Append( "  " ).Append( value );
		sb.AppendLine();
		foreach( Transform child in t )
			Print( child, depth + 1, sb );
	}

	static IEnumerable<string> Values( GameObject go )
	{
		// The else-if chain uses only the first type a component matches. Other MonoBehaviours
		// that are neither widgets nor tweeners print only as <TypeName>.
		foreach( Component c in go.GetComponents<Component>() )
		{
			if( c is UILabel label ) yield return "label=\"" + ( label.text ?? "" ).Replace( "\n", "\\n" ) + "\"";
			else if( c is UISprite sprite )
			{
				yield return "sprite=" + sprite.spriteName;
				if( sprite.fillAmount < 1f ) yield return "fill=" + sprite.fillAmount.ToString( "0.##", CultureInfo.InvariantCulture );
			}
			else if( c is UISlider slider ) yield return "slider=" + slider.value.ToString( "0.##", CultureInfo.InvariantCulture );
			else if( c is UIToggle toggle ) yield return "toggle=" + toggle.value;
			else if( c is UIPanel panel && panel.alpha < 1f ) yield return "alpha=" + panel.alpha.ToString( "0.##", CultureInfo.InvariantCulture );
			else if( c is Camera camera ) yield return "orthographicSize=" + camera.orthographicSize.ToString( "0.##", CultureInfo.InvariantCulture );
			else if( c is UIButtonColor button && button.state != UIButtonColor.State.Normal ) yield return "button=" + button.state;
			else if( c is MonoBehaviour && !( c is UIWidget ) && !( c is UITweener ) ) yield return "<" + c.GetType().Name + ">";
		}
	}
}
