/*
 * Joins two paths with exactly one backslash, after turning forward slashes into backslashes.
 */
using System;

namespace Valbetro.PPTshare.Desktop.Util
{
	public class PathUtil
	{
		public static string Combine(string firstPath, string secondPath)
		{
			firstPath = firstPath.Replace("/","\\");
			secondPath = secondPath.Replace("/","\\");

			// Both paths must be non-empty; e.g. "a/b/" and "/c" become "a\b" and "c", giving
			// "a\b\c".
			if(firstPath[(firstPath.Length-1)]=='\\')
				firstPath = firstPath.Substring(0, firstPath.Length-1);
			if(secondPath[0]=='\\')
				secondPath = secondPath.Substring(1);

			return firstPath+"\\"+secondPath;
		}
	}
}
