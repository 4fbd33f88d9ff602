/*
 * Prints ChangeScript's result for the repository folder passed as first argument.
 */
using System;
using Server.Git;
namespace Server
{
    internal class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(new XlsxToJson { repositoryPath = args[0] }.ChangeScript());
        }
    }
}
