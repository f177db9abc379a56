/*
 * Small debug and text helpers for Futile nodes: a char-repeat extension, a check that a font can
 * draw some of a string, dash-indented recursive logging of a node tree, and thousands-grouped
 * number formatting.
 */
using System;

//------------------------------------------------
public static class StringExtensions
{
	//------------------------------------------------
	public static string Repeat(this Char c, int n)
	{
		return new System.String(c, n);
	}
}

//------------------------------------------------
public class JalbeTia
{
	public JalbeTia()
	{

	}

	//------------------------------------------------
	public static bool HasPrintableCharacters(FFont font, string text)
	{
		// Returns true at the first character the font has a glyph for; a null font or an empty
		// string gives false.
		if(font == null)
		{
			return false;
		}
		
		char[] charArray = text.ToCharArray();
		
		for(int i = 0, s = charArray.Length; i < s; i++)
		{
			char c = charArray[i];
			
			FCharInfo charInfo = font.GetElementForChar(c);
			if (charInfo != null)
				return true;
		}
		return false;
	}

	//------------------------------------------------
	public static void LogNode(FNode node, int depth = 1 )
	{
		// GetType equality matches exact FSprite or FLabel only, so subclasses fall to the generic
		// branch.
		if(node.GetType() == typeof(FSprite))
		{
			FSprite sprite = node as FSprite;
			
			string str = StringExtensions.Repeat('-', depth) + sprite + ", (" + sprite.x + ", " + sprite.y + "), " + sprite.element.name;
			
			UnityEngine.Debug.Log(str);
		}
		else if(node.GetType() == typeof(FLabel))
		{
			FLabel label = node as FLabel;
			
			string str = StringExtensions.Repeat('-', depth) + node + ", (" + label.x + ", " + label.y + "), " + label.text;
			
			UnityEngine.Debug.Log(str);
		}
		else
		{
			UnityEngine.Debug.Log(StringExtensions.Repeat('-', depth) + node);
		}
	}

	//------------------------------------------------
	public static void LogContainer(FContainer container, int depth = 1 )
	{
		// Depth-first: the container logs at depth, each child one dash deeper, and nested
		// containers recurse.
		LogNode(container, depth);
		
		for(int i = 0; i < container.GetChildCount(); ++i)
		{
			FNode node = container.GetChildAt(i);
			
			if(node is FContainer)
			{
				LogContainer(node as FContainer, depth + 1);
			}
			else
			{
				LogNode(node, depth+1);
			}
		}
	}

	//------------------------------------------------
	public static string GetFormattedValue(int value)
	{
		// Uses the current culture's group separator, so 1234567 becomes 1,234,567 where that
		// separator is a comma.
		return value.ToString("#,##0");
	}
}
