/*
 * Piece states; as declared, UnInitialized is 0 and Destroyed is 12.
 */
using System;


[System.Serializable]
public enum PieceMode
{
	UnInitialized,
	Idle,
	Touching,
	PreZipping,
	Zipped,
	Damaged,
	Matched,
	Deleting,
	DelayedDeleting,
	ChangingColor,
	UpdatingZipCount,
	BeforeDestroy,
	Destroyed,
}
