/*
 * Content kinds: empty, plain, italic or bold text or links, images, custom controls.
 */
namespace SelteMex
{
	public enum MagicDataType 
	{
		empty, 
		aString, 
		italicisedString, 
		boldString,
		aLink, 
		italicisedLink, 
		boldLink,
		anImage,
		aLinkImage,
		aCustomControl
	} ;
}
