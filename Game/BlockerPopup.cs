/*
 * Declares a Popup subtype with no members of its own; all behaviour comes from Popup.
 */
using UnityEngine;

public class BlockerPopup : Popup 
{


}
