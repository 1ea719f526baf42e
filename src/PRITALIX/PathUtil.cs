/*
 * Joins path pieces from left to right with Path.Combine. The SafeCombine forms then turn every
 * backslash into '/', so "a\\b" and "c" give "a/b/c".
 */
using System.IO;
using System.Linq;

namespace PRITALIX
{
    public class PathUtil
    {
        public static string Combine(params string[] paths)
        {
            return paths.Aggregate((a, b) => Path.Combine(a, b));
        }

        public static string SafeCombine(string path1, string path2)
        {
            return Path.Combine(path1, path2).Replace("\\", "/");
        }

        public static string SafeCombine(params string[] paths)
        {
            return paths.Aggregate((a, b) => Path.Combine(a, b)).Replace("\\", "/");
        }
    }
}
