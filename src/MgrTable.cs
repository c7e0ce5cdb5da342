using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// The game's data tables, one list of rows per row class. A table is a tab-separated text asset:
/// the first line names the public fields of the row class, every later non-empty line is one row.
/// An array field is one cell with its items separated by ','.
/// </summary>
public class MgrTable
{
	private static Dictionary<Type, IList> s_dicTable = new Dictionary<Type, IList>();

	/// <summary>
	/// Reads the table at path and registers it for T, replacing an earlier one.
	/// </summary>
	public static void AddAssetTable<T>( string path ) where T : new()
	{
		string[] lines = ReadTextAsset( path ).Replace( "\r\n", "\n" ).Split( '\n' );
		List<T> list = new List<T>();
		FieldInfo[] fields = null;

		foreach( string line in lines )
		{
			if( line.Trim().Length == 0 )
			{
				continue;
			}

			string[] cells = line.Split( '\t' );
			if( fields == null )
			{
				// Header: a column that names no field is skipped.
				fields = new FieldInfo[cells.Length];
				for( int i = 0; i < cells.Length; ++i )
				{
					fields[i] = typeof( T ).GetField( cells[i].Trim(), BindingFlags.Public | BindingFlags.Instance );
				}
				continue;
			}

			T row = new T();
			for( int i = 0; i < cells.Length && i < fields.Length; ++i )
			{
				if( fields[i] != null )
				{
					fields[i].SetValue( row, ParseCell( cells[i].Trim(), fields[i].FieldType ) );
				}
			}
			list.Add( row );
		}

		s_dicTable[typeof( T )] = list;
	}

	public static List<T> GetList<T>()
	{
		IList list = null;
		s_dicTable.TryGetValue( typeof( T ), out list );
		return list as List<T>;
	}

	/// <summary>
	/// The first row whose field reads as value, or null.
	/// </summary>
	public static T GetValue<T>( string field, string value ) where T : class
	{
		return GetValueByFields<T>( new string[] { field }, new string[] { value } );
	}

	/// <summary>
	/// The first row whose fields all read as the values, or null.
	/// </summary>
	public static T GetValueByFields<T>( string[] fields, string[] values ) where T : class
	{
		List<T> list = GetList<T>();
		FieldInfo[] infos = new FieldInfo[fields.Length];
		for( int i = 0; i < fields.Length; ++i )
		{
			infos[i] = typeof( T ).GetField( fields[i] );
		}

		foreach( T row in list )
		{
			bool match = true;
			for( int i = 0; i < infos.Length && match; ++i )
			{
				match = Convert.ToString( infos[i].GetValue( row ), CultureInfo.InvariantCulture ) == values[i];
			}
			if( match )
			{
				return row;
			}
		}
		return null;
	}

	public static string ReadTextAsset( string path )
	{
		TextAsset asset = Resources.Load( path ) as TextAsset;
		return asset.text;
	}

	private static object ParseCell( string cell, Type type )
	{
		if( type.IsArray )
		{
			Type itemType = type.GetElementType();
			string[] items = cell.Length > 0 ? cell.Split( ',' ) : new string[0];
			Array array = Array.CreateInstance( itemType, items.Length );
			for( int i = 0; i < items.Length; ++i )
			{
				array.SetValue( ParseCell( items[i].Trim(), itemType ), i );
			}
			return array;
		}
		if( type == typeof( string ) )
		{
			return cell;
		}
		if( type == typeof( bool ) )
		{
			return cell == "1" || cell.ToLower() == "true";
		}
		if( cell.Length == 0 )
		{
			return Activator.CreateInstance( type );
		}
		return Convert.ChangeType( cell, type, CultureInfo.InvariantCulture );
	}
}
