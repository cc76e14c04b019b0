/*
 * Translates a security token name for display. Spaces become underscores to form the key looked
 * up in the session's SecurityToken catalog, so "Read Write" looks up "Read_Write". The
 * untranslated name is returned when the catalog has no entry.
 */
using System;

using CATDialog = com.quavanex.catjdialog.CATDialog;
using CATITranslator = com.quavanex.catjdialog.CATITranslator;

namespace com.quavanex.catjsystem.catjsyadmin
{
	public class CATACLTranslator : CATITranslator
	{

		public virtual System.String translate(CATDialog iDialog, System.String iTag)
		{
			CATMessageCatalog catalog = iDialog.getSession().getMessageCatalog();
			System.String nlsTag = iTag.Replace(' ', '_');
			System.String translatedTag = catalog.get("SecurityToken", nlsTag);
			
			if (translatedTag == null)
				translatedTag = iTag;
			
			return translatedTag;
		}
	}
}
