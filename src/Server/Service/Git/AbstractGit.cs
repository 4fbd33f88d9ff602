/*
 * Base for converters that work on a repository folder: subclasses implement ChangeScript, and
 * GetFiles lists files with one extension recursively.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace Server.Git
{
    public abstract class AbstractGit
    {
        public string repositoryPath { get; set; }
        public abstract string ChangeScript();
        //하위 폴더까지, 매번 같은 순서로
        protected List<string> GetFiles(string path, string extension)
        {
            var files = new List<string>(Directory.GetFiles(path, "*" + extension, SearchOption.AllDirectories));
            // An ordinal sort compares character codes, so the order never depends on culture.
            files.Sort(StringComparer.Ordinal);
            return files;
        }
    }
}
