/*
 * Holds one constant: the base address of the remote database service.
 */
using Def;
using System.Security.Cryptography;
using DB.Master;

namespace Def
{
    public class FireBase
	{
		/// <summary>
		/// FileBase URL
		/// </summary>
		public const  string URL = "https://game-database.example/";
	}
}
