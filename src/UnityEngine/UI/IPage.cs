/*
 * Contract for UI that shows a page chosen by integer index.
 */
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEngine.UI
{
	public interface IPage
	{
		void ShowPage(int index);
	}
}
