/*
 * Contract for an in-app purchase backend: initialise, check availability, load products by
 * identifier and buy one, reporting outcomes through callback delegates.
 */
using UnityEngine;
using Boo.Lang;

public interface IAP
{
	bool CanMakePayments ();
	bool HasTransaction ();
	void Init (CompilerGenerated.js acquire_function);
	void Quit ();
	void LoadProducts (List product_identifiers, CompilerGenerated.jt complete_handler, CompilerGenerated.js error_handler);
	void ClearLoadProductsCallbacks ();
	void Purchase (string product_identifier, CompilerGenerated.ju complete_handler, CompilerGenerated.js error_handler);
}
