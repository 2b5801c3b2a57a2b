/// <summary>
/// Cookie kinds: the seven plain colours, then the same seven as horizontal line, vertical line and
/// bomb, then the rainbow. m_asprCookies holds one sprite per kind at index kind - 1.
/// </summary>
public enum BM_eCookieKind {
	eNONE = 0,
	eRED, eORANGE, eYELLOW, eGREEN, eBLUE, eDARKBLUE, ePINK,
	eRED_LINEX, eORANGE_LINEX, eYELLOW_LINEX, eGREEN_LINEX, eBLUE_LINEX, eDARKBLUE_LINEX, ePINK_LINEX,
	eRED_LINEY, eORANGE_LINEY, eYELLOW_LINEY, eGREEN_LINEY, eBLUE_LINEY, eDARKBLUE_LINEY, ePINK_LINEY,
	eRED_BOMB, eORANGE_BOMB, eYELLOW_BOMB, eGREEN_BOMB, eBLUE_BOMB, eDARKBLUE_BOMB, ePINK_BOMB,
	eRAINBOW = 29,
}

public enum BM_eCookieColor {
	eCOOKIE_NONE = 0,
	eCOOKIE_RED, eCOOKIE_ORANGE, eCOOKIE_YELLOW, eCOOKIE_GREEN, eCOOKIE_BLUE, eCOOKIE_DARKBLUE, eCOOKIE_PINK,
}

public enum BM_eMacthingKind {
	eNONE = 0,
}

/// <summary>The special-cookie types.</summary>
public static class BM_eMatchingItemKind {
	public const int eNONE = 0;
	public const int eLINE_X = 1;
	public const int eLINE_Y = 2;
	public const int eBOMB = 3;
	public const int eRAINBOW = 4;
}

public enum BM_E_SOUND_EFFECT {
	nPuzRotate = 20,
	nBtnSelect = 21,
	nItemBomb = 22,
	nItemBooster = 23,
}

/// <summary>Line numbers in Resources/Lang.txt.</summary>
public enum ELANG_STRING {
	STR_INGAME_ITEM_USE_1 = 40,
	STR_INGAME_ITEM_USE_2 = 41,
}

/// <summary>Flow and move directions.</summary>
public static class eMOVE_DIR {
	public const int en_DOWN = 1;		// row + 1
	public const int en_UP = 2;			// row - 1
	public const int en_LEFT = 3;		// col - 1
	public const int en_RIGHT = 4;		// col + 1
	public const int en_LEFT_DOWN = 5;
	public const int en_RIGHT_DOWN = 6;
	public const int en_LEFT_UP = 7;
	public const int en_RIGHT_UP = 8;
}

public static class eTILE_DIR {
	public const int eDIR_NONE = 0;
}

public static class BM_CANVAS_TYPE {
	public const int eTYPE_INGAME = 1;
}

public static class UI_MODE {
	public const int eMODE_NONE = 0;
}
