/*
 * Maps piece kinds to indices in a fixed name list and answers kind queries about one board piece.
 * Each piece keeps a color index, grid coordinates and a position, and every kind property
 * compares the color index with an index looked up by name, so the list order fixes every index.
 * Board-size constants and a root position are shared by all pieces.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Utils;

[Serializable]
public class BasicPiece : BaconTexture {
  [NonSerialized]
  protected static float base_x = 0, base_y = 0, base_z = 0;

  [NonSerialized]
  protected static List piece_names = new List( new object[] {
    "gem",
    "piece1",
    "piece2",
    "piece3",
    "piece4",
    "piece5",
    "piece6",
    "piece7",
    "piece8",
    "almighty",
    "saboteur",
    "hlinebom",
    "vlinebom",
    "crossbom",
    "squarebom",
    "lightning",
    "box0",
    "box1",
    "box2"
  }, true );

  /// <summary>
  /// Static initializers run in textual order, so piece_names must stay declared above these fields
  /// or NameToIndex would read an unset list.
  /// </summary>
  [NonSerialized]
  public static int SWORD_COLOR_INDEX = NameToIndex( "piece4" );
  [NonSerialized]
  public static int LIGHTNING_COLOR_INDEX = NameToIndex( "lightning" );
  [NonSerialized]
  public static int ALMIGHTY_COLOR_INDEX = NameToIndex( "almighty" );
  [NonSerialized]
  public static int SABOTEUR_COLOR_INDEX = NameToIndex( "saboteur" );
  [NonSerialized]
  public static int CROSSBOM_COLOR_INDEX = NameToIndex( "crossbom" );

  [NonSerialized]
  public static int BOX0_COLOR_INDEX = NameToIndex( "box0" );
  [NonSerialized]
  public static int BOX1_COLOR_INDEX = NameToIndex( "box1" );
  [NonSerialized]
  public static int BOX2_COLOR_INDEX = NameToIndex( "box2" );
  
  [NonSerialized]
  public static int MAXX = 8, MAXY = 7; // board piece num
  [NonSerialized]
  public static int WIDTH = 80;

  protected int line_x, line_y;
  protected int color_index;
  protected Vector3 position = Vector3.zero;
  protected bool is_lightning = false;

  public static void SetRootPosition( int x, int y, int z ) {
    base_x = x;
    base_y = y;
    base_z = z;
  }

  public static int NameToIndex( string name ) {
    return piece_names.IndexOf( name );
  }
  /// <summary>
  /// Only the upper bound is checked: with 19 names, index 19 returns null instead of throwing.
  /// </summary>
  public static object IndexToName( int index ) {
    return( index < piece_names.Count ? piece_names[index] : null );
  }
  /// <summary>
  /// Index 1 gives "puzzle_pieces/piece1_1".
  /// </summary>
  public static string texture_name( int color_index ) {
    return "puzzle_pieces/" + texture_name_only( color_index );
  }
  public static string texture_name_only( int color_index ) {
    return piece_names[color_index] + "_1";
  }
  public static bool IsAlmighty( int color_index ) {
    return( color_index == ALMIGHTY_COLOR_INDEX );
  }

  // --

  public Vector3 piecePosition { get { return( position ); } }
  public object pieceName { get { return( piece_names[color_index] ); } }
  public int lineX { get { return( line_x ); } }
  public int lineY { get { return( line_y ); } }
  public int colorIndex { get { return( color_index ); } }
  /// <summary>
  /// By list position this covers piece1, piece2 and piece3, so reordering the names changes which
  /// pieces count.
  /// </summary>
  public bool isExp { get { return( 1 <= color_index && color_index <= 3 ); } }
  public bool isSword { get { return( color_index == SWORD_COLOR_INDEX ); } }
  public bool isBox2 { get { return( color_index == BOX2_COLOR_INDEX ); } }
  public bool isBox { get {
    var self = this;
    return self.IsA( "box0" ) || self.IsA("box1") || self.IsA("box2");
  } }
  /// <summary>
  /// Returns 0 for box0 and for any non-box piece, so callers should test isBox first.
  /// </summary>
  public int boxGrade { get {
    var self = this;
    return self.IsA( "box2" ) ? 2 : (self.IsA("box1") ? 1 : 0);
  } }

  /// <summary>
  /// This flag is stored apart from the color index and is not tied to LIGHTNING_COLOR_INDEX.
  /// </summary>
  public bool isLightning { get { return is_lightning; } }

  public bool isAlmighty { get { return( color_index == ALMIGHTY_COLOR_INDEX ); } }
  public bool isSaboteur { get { return( color_index == SABOTEUR_COLOR_INDEX ); } }
  
  public bool isBomb { get {
    var self = this;
    return self.isHLineBom || self.isVLineBom || self.isCrossBom || self.isSquareBom;
  } }
  /// <summary>
  /// Each bomb check searches the name list again on every call.
  /// </summary>
  public bool isHLineBom { get { return NameToIndex("hlinebom") == color_index; } }
  public bool isVLineBom { get { return NameToIndex("vlinebom") == color_index; } }
  public bool isCrossBom { get { return NameToIndex("crossbom") == color_index; } }
  public bool isSquareBom { get { return NameToIndex("squarebom") == color_index; } }

  public bool IsA ( string name ) {
    return color_index == NameToIndex( name );
  }

  /// <summary>
  /// Records grid coordinates only and does not update the position vector.
  /// </summary>
  public override void SetLine( int x, int y ) {
    line_x = x; line_y = y;
  }
}
