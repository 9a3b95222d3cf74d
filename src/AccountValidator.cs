/*
 * Rejects an account name if it contains any entry of the uncludeChar list and returns true
 * otherwise, so an empty name passes.
 */
using System;

public sealed class AccountValidator
{
	public static readonly string[] uncludeChar = { "%", "#", "$", "&", "+", ":", "?", "<", ">", "^" };
	
	public static bool IsValidAccount(string acc)
	{
		for(int i = 0; i < uncludeChar.Length; ++i)
		{
			if(acc.Contains(uncludeChar[i]))
			{
				return false;
			}
		}
		return true;
	}
}
