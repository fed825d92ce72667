/*
 * Wraps one cell's Windows Forms control together with a display type, a data string, two
 * caller-owned tags, tooltip text and a context menu. Most constructors build the control from the
 * type: the two image types get a PictureBox sized to its image, and the six string and link types
 * get an auto-sized, left-middle aligned TightLabel2 whose font style is then adjusted by
 * SetUpFont. Link types of either kind get a hand cursor. After construction the properties only
 * read and write the stored fields, so changing Data, MagicDataType, Tooltip or ContextMenu later
 * does not rebuild or update the control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SelteMex
{
	/// <summary>
	/// Every field is protected, so subclasses can reach them directly; the public properties below
	/// are plain pass-throughs with no validation or side effects.
	/// </summary>
	public class MagicCol
	{
		/// <summary>
		/// The wrapped control. It stays null after the parameterless constructor, and after the
		/// type-only constructors when the type matches none of their cases, such as empty or
		/// aCustomControl.
		/// </summary>
		protected System.Windows.Forms.Control control;
		/// <summary>
		/// Starts as empty and is overwritten by every constructor except the parameterless one.
		/// SetUpFont switches on this field, so it must be assigned before SetUpFont runs.
		/// </summary>
		protected MagicDataType magicDataType = SelteMex.MagicDataType.empty;

        /// <summary>
        /// For text types this is the text shown in the label; for the image-type constructors that
        /// take a string it is the image file path. The label text and the loaded image are copied
        /// or read from it once, at construction.
        /// </summary>
        protected string data = string.Empty;

		// used when the data needs to be stored also
		protected object tag1 = null;
		/// <summary>
		/// Like tag1, an arbitrary object the caller can attach; this class only stores it and
		/// hands it back through Tag2.
		/// </summary>
		protected object tag2 = null;

		// used for tooltips
		protected string tooltip = string.Empty;

		// a flag to tell whether we've done the initial work of adding events for the control
		protected bool controlHasEvents = false;

		/// <summary>
		/// Kept in the field by every constructor that takes a menu; the string-based ones also
		/// attach it to the control at the end, while the image-object ones leave
		/// control.ContextMenu unset.
		/// </summary>
		protected ContextMenu contextMenu = null;

		/// <summary>
		/// Wraps a control built by the caller. No font styling, sizing or cursor is applied, and
		/// data stays empty.
		/// </summary>
		public MagicCol(Control control)
		{
			// The type is set to aCustomControl whatever kind of control is passed in.
			magicDataType = SelteMex.MagicDataType.aCustomControl;
			this.control = control;
		}

        /// <summary>
        /// Leaves every field at its default, including a null control, so the caller must supply
        /// one through MControl before anything reads it.
        /// </summary>
        public MagicCol()
        {
        }

        /// <summary>
        /// Builds an empty control for the given type with no data. Types not matched by a case,
        /// such as empty or aCustomControl, leave control null.
        /// </summary>
        public MagicCol(MagicDataType magicDataType)
        {
            this.magicDataType = magicDataType;

            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    // The PictureBox gets no image here and keeps its default size, because there
                    // is no data to load one from.
                    control = new System.Windows.Forms.PictureBox();
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:

                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    // The label gets an 11 point Microsoft Sans Serif font first, because
                    // SetUpFont builds its styled font from the control's current font.
                    control.Font = new System.Drawing.Font("Microsoft Sans Serif", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    // Must come after both the magicDataType assignment and the font assignment,
                    // since it reads both. For example, boldLink turns the regular 11 pt font into
                    // an underlined bold 11 pt font.
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    // The label starts empty; text can be set on the control afterwards, but the
                    // Data property is not linked to it.
                    control.Text = "";
                    // Only the three link types get a hand cursor; the three string types keep the
                    // default cursor.
                    if (magicDataType == MagicDataType.aLink ||
                         magicDataType == MagicDataType.italicisedLink ||
                         magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;

            }
        }

        /// <summary>
        /// Same as the type-only constructor but with a caller font. SetUpFont replaces
        /// control.Font with a new Font built from it, so the caller's Font object itself is not
        /// restyled.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, System.Drawing.Font font)
        {
            this.magicDataType = magicDataType;

            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:

                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    // The caller's font is the base that SetUpFont adds underline, bold or italic
                    // to.
                    control.Font = font;
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = "";
                    if (magicDataType == MagicDataType.aLink ||
                         magicDataType == MagicDataType.italicisedLink ||
                         magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;

            }
        }

        /// <summary>
        /// Plain text constructor: the type is always aString and the label shows data directly.
        /// </summary>
        public MagicCol(string data)
        {
            magicDataType = SelteMex.MagicDataType.aString;
            this.data = data;

            // SetUpFont is not called on this path, which is harmless here because aString keeps
            // the font style unchanged.
            control = new TightLabel2();
            control.Font = new System.Drawing.Font("Microsoft Sans Serif", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            ((TightLabel2)control).AutoSize = true;
            ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // The label text and the data field start out equal, but they are not kept in sync
            // afterwards.
            control.Text = data;
        }

        /// <summary>
        /// Same as the text-only constructor but the label uses the caller's font as given, without
        /// calling SetUpFont.
        /// </summary>
        public MagicCol(string data, System.Drawing.Font font)
        {
            magicDataType = SelteMex.MagicDataType.aString;
            this.data = data;

            control = new TightLabel2();
            control.Font = font;
            ((TightLabel2)control).AutoSize = true;
            ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            control.Text = data;
        }

        /// <summary>
        /// Wraps an already loaded image. anImage must not be null, because its Width and Height
        /// are read straight away.
        /// </summary>
        public MagicCol(Image anImage)
        {
            magicDataType = MagicDataType.aString;
            data = string.Empty;
            // The image object is assigned to the PictureBox as it is; this class keeps no
            // separate reference to it.
            control = new System.Windows.Forms.PictureBox();
            ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
            // With PictureBox's default SizeMode of Normal the image is drawn unscaled from the
            // top-left corner, so sizing the box to the image's pixel size shows all of it with no
            // spare space.
            control.Width = anImage.Width;
            control.Height = anImage.Height;
        }

        /// <summary>
        /// The magicDataType argument here is used only to choose the hand cursor for aLinkImage;
        /// the stored type is set on the next line.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, Image anImage)
        {
            this.magicDataType = MagicDataType.aString;
            data = string.Empty;
            control = new System.Windows.Forms.PictureBox();
            ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
            control.Width = anImage.Width;
            control.Height = anImage.Height;
            // Only aLinkImage gets the hand cursor; any other argument leaves the default cursor.
            if (magicDataType == MagicDataType.aLinkImage)
                control.Cursor = System.Windows.Forms.Cursors.Hand;
        }

        /// <summary>
        /// Type plus data constructor. For the two image types data is a file path that is loaded
        /// at once; for the six text types data becomes the label text.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    // Image.FromFile throws FileNotFoundException for a missing file and
                    // OutOfMemoryException for a file GDI+ cannot decode; neither is caught, so
                    // the constructor fails with it. The true argument makes it use any color
                    // management data embedded in the file.
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    // The PictureBox is sized to the loaded image's pixel size, for example 16 by
                    // 16 for a 16 by 16 icon.
                    control.Width = anImage.Width;
                    control.Height = anImage.Height;
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = new System.Drawing.Font("Microsoft Sans Serif", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    // Font is set on the line above, so SetUpFont can read it and add the style
                    // for the type.
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    // Here the label shows the data string instead of starting empty.
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                        magicDataType == MagicDataType.italicisedLink ||
                        magicDataType == MagicDataType.boldLink)
                    {
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    }
                    break;
            }
        }

        /// <summary>
        /// Same as the type plus data constructor, but text types start from the caller's font
        /// instead of the built-in 11 pt one.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, Font font)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    // Same file loading as above: the path must point to a readable image file, or
                    // the exception escapes the constructor.
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    control.Height = anImage.Height;
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    // SetUpFont on the next line swaps this for a new styled Font, leaving the
                    // caller's Font object unchanged.
                    control.Font = font;
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                        magicDataType == MagicDataType.italicisedLink ||
                        magicDataType == MagicDataType.boldLink)
                    {
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    }
                    break;
            }
        }

        /// <summary>
        /// Image object plus tooltip. The tooltip text is only stored; nothing in this class
        /// attaches a ToolTip to the control.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, System.Drawing.Image anImage, string tooltip)
        {
            // As in the other image-object constructors, the argument only picks the cursor.
            this.magicDataType = MagicDataType.aString;
            data = string.Empty;
            this.tooltip = tooltip;
            control = new System.Windows.Forms.PictureBox();
            ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
            control.Width = anImage.Width;
            control.Height = anImage.Height;
            if (magicDataType == MagicDataType.aLinkImage)
                control.Cursor = System.Windows.Forms.Cursors.Hand;
        }

        /// <summary>
        /// Type, data and tooltip constructor; the control is built exactly as in the type plus
        /// data constructor and the tooltip is only stored.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, string tooltip)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            this.tooltip = tooltip;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    // The tooltip is stored before this load, so it is assigned even though a
                    // failing load throws.
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    control.Height = anImage.Height;
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = new System.Drawing.Font("Microsoft Sans Serif", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                        magicDataType == MagicDataType.italicisedLink ||
                        magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
            }
        }

        /// <summary>
        /// Same as the previous constructor, with the caller's font used as the base for text
        /// types.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, string tooltip, System.Drawing.Font font)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            this.tooltip = tooltip;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    control.Height = anImage.Height;
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = font;
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                        magicDataType == MagicDataType.italicisedLink ||
                        magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
            }
        }

        /// <summary>
        /// Image object plus tooltip and context menu. Here the menu is kept only in the field;
        /// control.ContextMenu is left unset.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, System.Drawing.Image anImage, string tooltip, ContextMenu contextMenu)
        {
            this.magicDataType = MagicDataType.aString;
            data = string.Empty;
            this.tooltip = tooltip;
            this.contextMenu = contextMenu;
            control = new System.Windows.Forms.PictureBox();
            ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
            control.Width = anImage.Width;
            control.Height = anImage.Height;
            if (magicDataType == MagicDataType.aLinkImage)
                control.Cursor = System.Windows.Forms.Cursors.Hand;
        }

        /// <summary>
        /// Type, data, tooltip and context menu. After the switch the menu is attached to the
        /// control as well as stored in the field.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, string tooltip, ContextMenu contextMenu)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            this.tooltip = tooltip;
            this.contextMenu = contextMenu;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    // The path in data is loaded at once, with the same exceptions as in the
                    // shorter constructors.
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    control.Height = anImage.Height;
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = new System.Drawing.Font("Microsoft Sans Serif", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                         magicDataType == MagicDataType.italicisedLink ||
                         magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
            }
            // Runs after the switch for every type. Types matched by no case leave control null,
            // so for them this line throws NullReferenceException.
            control.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Same as the previous constructor with a caller font for text types. The menu is attached
        /// to whichever control the switch built.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, string tooltip, ContextMenu contextMenu, System.Drawing.Font font)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            this.tooltip = tooltip;
            this.contextMenu = contextMenu;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    control.Height = anImage.Height;
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = font;
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                         magicDataType == MagicDataType.italicisedLink ||
                         magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
            }
            // As above, this needs the switch to have created a control.
            control.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Image object plus tooltip, context menu and one tag. The menu goes only into the field,
        /// as in the other image-object constructors.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, System.Drawing.Image anImage, string tooltip, ContextMenu contextMenu, object tag1)
        {
            this.magicDataType = MagicDataType.aString;
            data = string.Empty;
            this.tooltip = tooltip;
            this.contextMenu = contextMenu;
            this.tag1 = tag1;
            control = new System.Windows.Forms.PictureBox();
            ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
            control.Width = anImage.Width;
            control.Height = anImage.Height;
            if (magicDataType == MagicDataType.aLinkImage)
                control.Cursor = System.Windows.Forms.Cursors.Hand;
        }

        /// <summary>
        /// The tooltip is assigned through the Tooltip property rather than the field; the setter
        /// only stores the value, so the effect is the same.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, string tooltip, ContextMenu contextMenu, object tag1)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            Tooltip = tooltip;
            this.contextMenu = contextMenu;
            this.tag1 = tag1;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    // The image is read from the data path; a missing or unreadable file stops
                    // construction here.
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    // Adds the control's non-client height to the image height, which is Height
                    // minus ClientRectangle.Height. For example, a 20 pixel image with Height 54
                    // and client height 50 gives 24; with no border the difference is 0 and the
                    // height equals the image height.
                    control.Height = anImage.Height + (control.Height - control.ClientRectangle.Height);
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = new System.Drawing.Font("Microsoft Sans Serif", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                         magicDataType == MagicDataType.italicisedLink ||
                         magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
            }
            // Attaches the menu to the control; this needs the switch to have created one.
            control.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Same as the previous constructor, with the caller's font as the base for text types,
        /// including the non-client height adjustment for images.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, string tooltip, ContextMenu contextMenu, object tag1, System.Drawing.Font font)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            Tooltip = tooltip;
            this.contextMenu = contextMenu;
            this.tag1 = tag1;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    // The same non-client height adjustment as above, so a bordered box still
                    // shows the full image height.
                    control.Height = anImage.Height + (control.Height - control.ClientRectangle.Height);
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = font;
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                         magicDataType == MagicDataType.italicisedLink ||
                         magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
            }
            control.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Image object plus tooltip, context menu and two tags; all of them are only stored, and
        /// the menu is not attached to the control.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, System.Drawing.Image anImage, string tooltip, ContextMenu contextMenu, object tag1, object tag2)
        {
            this.magicDataType = MagicDataType.aString;
            data = string.Empty;
            this.tooltip = tooltip;
            this.contextMenu = contextMenu;
            this.tag1 = tag1;
            this.tag2 = tag2;
            control = new System.Windows.Forms.PictureBox();
            ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
            control.Width = anImage.Width;
            control.Height = anImage.Height;
            if (magicDataType == MagicDataType.aLinkImage)
                control.Cursor = System.Windows.Forms.Cursors.Hand;
        }

        /// <summary>
        /// Type, data, tooltip, context menu and two tags. Unlike the one-tag variants, the image
        /// height here is set to the image height with no non-client adjustment.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, string tooltip, ContextMenu contextMenu, object tag1, object tag2)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            Tooltip = tooltip;
            this.contextMenu = contextMenu;
            this.tag1 = tag1;
            this.tag2 = tag2;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    // The data path is loaded here and the box is sized to the result.
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    control.Height = anImage.Height;
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = new System.Drawing.Font("Microsoft Sans Serif", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                        magicDataType == MagicDataType.italicisedLink ||
                        magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
            }
            // As in the other menu constructors, this needs a control from the switch.
            control.ContextMenu = contextMenu;
        }

        /// <summary>
        /// The fullest constructor: the caller's font is the base for text types, the menu is
        /// attached to the control, and both tags are stored.
        /// </summary>
        public MagicCol(MagicDataType magicDataType, string data, string tooltip, ContextMenu contextMenu, object tag1, object tag2, System.Drawing.Font font)
        {
            this.magicDataType = magicDataType;
            this.data = data;
            Tooltip = tooltip;
            this.contextMenu = contextMenu;
            this.tag1 = tag1;
            this.tag2 = tag2;
            switch (magicDataType)
            {
                case MagicDataType.anImage:
                case MagicDataType.aLinkImage:
                    control = new System.Windows.Forms.PictureBox();
                    // The image loaded from the data path sets the box's width and height
                    // directly.
                    Image anImage = System.Drawing.Image.FromFile(data, true);
                    ((System.Windows.Forms.PictureBox)(control)).Image = anImage;
                    control.Width = anImage.Width;
                    control.Height = anImage.Height;
                    if (magicDataType == MagicDataType.aLinkImage)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
                case MagicDataType.aString:
                case MagicDataType.italicisedString:
                case MagicDataType.boldString:
                case MagicDataType.aLink:
                case MagicDataType.italicisedLink:
                case MagicDataType.boldLink:
                    control = new TightLabel2();
                    control.Font = font;
                    SetUpFont();
                    ((TightLabel2)control).AutoSize = true;
                    ((TightLabel2)control).TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    control.Text = data;
                    if (magicDataType == MagicDataType.aLink ||
                        magicDataType == MagicDataType.italicisedLink ||
                        magicDataType == MagicDataType.boldLink)
                        control.Cursor = System.Windows.Forms.Cursors.Hand;
                    break;
            }
            // Attaches the menu; a type matched by no case leaves control null and this line
            // throws.
            control.ContextMenu = contextMenu;
        }

        // Given the magicdatatype, works out the font style stuff.  Needed as these change dependent
        // on what the MagicDataTYpe is.
        protected virtual void SetUpFont()
        {
            // get together existing font style info.  copy it for underlying etc.
            System.Drawing.FontStyle style = new System.Drawing.FontStyle();
            // Each case ORs flags onto the control's current style, so existing flags are kept.
            // For example, an italic base font with boldLink becomes Italic, Underline and Bold.
            switch (magicDataType)
            {
            	case MagicDataType.aString: 
                    // aString adds nothing, so the rebuilt font has the same style as before.
                    style = control.Font.Style;
            		break;
            	case MagicDataType.aLink: 
                    // A Regular font becomes Underline; a Bold font becomes Bold and Underline.
                    style = control.Font.Style | System.Drawing.FontStyle.Underline;
            		break;
            	case MagicDataType.boldLink: 
                    style = control.Font.Style | System.Drawing.FontStyle.Underline | System.Drawing.FontStyle.Bold;
            		break;
                case MagicDataType.boldString: 
                    // A Regular font becomes Bold; one that is already bold stays Bold, since
                    // OR-ing a flag that is already set changes nothing.
                    style = control.Font.Style | System.Drawing.FontStyle.Bold;
            		break;
            	case MagicDataType.italicisedLink: 
                    // Link types always add Underline; this one adds Italic as well.
                    style = control.Font.Style | System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline;
            		break;
            	case MagicDataType.italicisedString: 
                    style = control.Font.Style | System.Drawing.FontStyle.Italic;
            		break;
            	// Any type without its own case keeps the existing style, the same as aString.
            	default: 
                    style = control.Font.Style;
            		break;
            }
            // Font objects cannot change style in place, so a new Font is built with the same
            // family, size and unit and only the style swapped. Calling this again cannot remove
            // flags, because the style is built on top of the current one.
            control.Font = new System.Drawing.Font(control.Font.FontFamily, control.Font.Size, style, control.Font.Unit);
        }

        /// <summary>
        /// Setting this only changes the stored type; it neither restyles the font nor changes the
        /// cursor or the control type.
        /// </summary>
        public MagicDataType MagicDataType
        {
            get
            {
                return magicDataType;
            }
            set
            {
                magicDataType = value;
            }
        }

        /// <summary>
        /// Setting Data only stores the string; it does not change the label text or reload an
        /// image.
        /// </summary>
        public string Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        /// <summary>
        /// Returns whatever object was passed as tag1, or null if none was given.
        /// </summary>
        public object Tag1
        {
            get
            {
                return tag1;
            }
            set
            {
                tag1 = value;
            }
        }

        /// <summary>
        /// Returns the second caller object, null unless one of the two-tag constructors or this
        /// setter supplied it.
        /// </summary>
        public object Tag2
        {
            get
            {
                return tag2;
            }
            set
            {
                tag2 = value;
            }
        }

        /// <summary>
        /// Only stores the text; showing it is left to whatever code reads this property.
        /// </summary>
        public string Tooltip
        {
            get
            {
                return tooltip;
            }
            set
            {
                tooltip = value;
            }
        }

        /// <summary>
        /// The setter changes the stored menu but not control.ContextMenu, so a menu already
        /// attached stays attached.
        /// </summary>
        public ContextMenu ContextMenu
        {
            get
            {
                return contextMenu;
            }
            set
            {
                contextMenu = value;
            }
        }

        /// <summary>
        /// The setter can swap in any control, or null, without changing the stored type, data or
        /// styling.
        /// </summary>
        public Control MControl
        {
            get { return control; }
            set { control = value; }
        }

        /// <summary>
        /// A flag this class never reads or sets itself apart from this property. It starts false,
        /// and callers set it once they have attached their handlers to the control so they do not
        /// attach them twice.
        /// </summary>
        public bool ControlHasEvents
        {
            get
            {
                return controlHasEvents;
            }
            set
            {
                controlHasEvents = value;
            }
        }
    }
}
