/*
 * Setup checks for track objects: a component implements IValidatable and its RunValidation throws
 * a ValidationException when its inspector setup is invalid.
 */
using System;
using UnityEngine;

public static class ValidationUtility
{
	public interface IValidatable
	{
		void RunValidation();
	}

	public class ValidationException : Exception
	{
		public ValidationException(string pMessage, GameObject pContext) : base(pMessage)
		{
		}
	}
}
