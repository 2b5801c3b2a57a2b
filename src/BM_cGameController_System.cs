/*
 * Finds match shapes around one board cell, moves idle cookies one step along their tile's flow,
 * and runs a queue of pending special-cookie explosions. Check_CookieMathching marks same-colored
 * neighbours in the shared 5x5 scratch grids m_abChkMatchingBase and m_abChkMatching, then tests
 * shapes from longest to shortest and keeps the first that fits. Its mode argument stores a hint,
 * picks the strongest nearby cell, or hands the kept shape to Process_Matching. BM_AddShowList
 * fills lShowtimeExplode and sets bShowtimeMatching. BM_Process_ExplodeSpecialCookie drains that
 * list over repeated calls and clears the flag once it is empty, and matching leaves out cells
 * that are still listed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class BM_cGameController : MonoSingleton<BM_cGameController>
{
	/// <summary>
	/// Returns a shape code (6, 5, 4, 3 or 1) for the cookie at (iIdxY, iIdxX), or 0 when nothing
	/// matches; 1 covers both a three-in-line and a 2x2 square. On return m_abChkMatchingBase holds
	/// the kept cells, with grid [2,2] being the base cell. Each stage after the first runs only
	/// while no earlier stage has set a result. iReal picks what happens next: 0 stores a hint, 1
	/// moves to the strongest matching neighbour, 3 processes the match, and any other value only
	/// computes the code.
	/// </summary>
	int Check_CookieMathching( int iIdxY, int iIdxX, int iReal, bool bFullScope = false )
	{
		BM_cCookie tSelCookieBase, tSelCookie; // 기준 쿠키, 확인 대상 쿠키
		int iNewX, iNewY, iSel;

		int iReturnVal = 0;

		tSelCookieBase = m_acCookie[iIdxY, iIdxX];

		if( tSelCookieBase.eMyKind == BM_eCookieKind.eNONE )
		{
			return 0;
		}

		// Both grids are fields shared by every call, so they must be cleared here; the nested
		// calls made in mode 1 overwrite them.
		for( int row = 0; row < 5; row++ )
		{
			for( int col = 0; col < 5; col++ )
			{
				m_abChkMatching[ row, col ] = false;
				m_abChkMatchingBase[ row, col ] = false;
			}
		}

		// Offsets -2..2 map to grid cells [row + 2, col + 2]. The base cell itself lands on [2,2]
		// and is marked only if it passes the same checks as its neighbours.
		for( int row = -2; row < 3; row++ )
		{
			for( int col = -2; col < 3; col ++ )
			{
				iNewX = iIdxX + col;
				iNewY = iIdxY + row;

				
				// Full scope allows any cell on the map. Otherwise only a 9x9 window is searched,
				// starting at column m_iStartTile1 and row m_iStartTile2.
				if( bFullScope == true )
				{
					if( iNewX < 0 || iNewX >= m_iMapSizeW )
						continue;
					if( iNewY < 0 || iNewY >= m_iMapSizeH )
						continue;
				}
				else
				{
					// Example: with m_iStartTile1 = 4, columns 4 to 12 are kept and column 13 is
					// skipped.
					if( iNewX < m_iStartTile1 || iNewX >= m_iStartTile1 + 9 )		// X 위치 검사
					{
						continue;
					}
					if( iNewY < m_iStartTile2 || iNewY >= m_iStartTile2 + 9 ) // Y 위치 검사
					{
						continue;
					}
				}

				// 쿠키 배치 가능성 체크
				if( BM_Is3MatchingCookieTile( iNewY, iNewX ) == false )
				{
					continue;
				}

				// 쿠키 가져오기
				tSelCookie = m_acCookie[ iNewY, iNewX ];
				// Empty, moving, showtime and dying cookies never count, so any of them splits a
				// line into shorter pieces.
				if( tSelCookie == null )
				{
					continue;
				}
				// 쿠키 확인
				// 타겟 쿠키 움직이는 상태이면 스킵
				if( tSelCookie.bMoving == true )
				{
					continue;
				}
				// 타겟 샤우타임 쿠키 스필 이펙트 후 스킵
				if( tSelCookie.bShowtime == true )
				{
					continue;
				}
				if( tSelCookie.bDying == true )
				{
					continue;
				}

				BM_eCookieColor eTColor, eTColor2;
				eTColor = GetCookieColor( tSelCookieBase.eMyKind );
				eTColor2 = GetCookieColor( tSelCookie.eMyKind );
								
				// 확인 대상 쿠키 없으면 스킵
				if( tSelCookie.eMyKind == BM_eCookieKind.eNONE )
				{
					continue;
				}
				// Kinds with a value of 64 or more are never marked as matching.
				if( (int)tSelCookie.eMyKind >= 64 )
				{
					continue;
				}
				

				// 같은 색인지 확인
				if( eTColor == eTColor2 )
				{
					// A same-colored cell stays unmarked while lShowtimeExplode holds an entry at
					// its position, so cookies waiting to explode take part in no new match.
					bool bSkip = true;
					// 샤우타임 쿠키 대상이면 패스
					for( int i = 0; i < lShowtimeExplode.Count; i++ )
					{
						_sShowtimeExplode tSelExplode = lShowtimeExplode[i];
						if( tSelExplode.iIdxX == iNewX )
						{
							if( lShowtimeExplode[i].iIdxY == iNewY )
							{
								bSkip = false;
								break;
							}
						}
					}

					if( bSkip == true )
					{
						m_abChkMatchingBase[ row + 2, col + 2] = true;
					}
				}
			}
		}

		iReturnVal = 0;

		// Stage 1 is five in a line, result 6. Pass 0 tests the whole of row 2 and pass 1 the
		// whole of column 2, each time starting from a fresh copy of the base grid.
		for( int testCnt = 0; testCnt < 2; testCnt++ )
		{
			// 매칭 검사 초기화
			for( int row = 0; row < 5; row++ )
			{
				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ row, col ] = m_abChkMatchingBase[ row, col ];
				}
			}

			iSel = 0;

			// 5 매칭 검사
			if( testCnt == 0 )
			{
				for( int col = 0; col < 5; col++ )
				{
					if( m_abChkMatching[ 2, col ])
					{
						iSel ++;
					}
				}

				// Only all five cells count, e.g. columns 0 to 4 of row 2 all marked. On a hit,
				// every cell outside the line is cleared.
				if( iSel == 5)
				{
					for( int row = 0; row < 5; row++ )
					{
						if( row == 2 )
							continue;

						for( int col = 0; col < 5; col++ )
						{
							m_abChkMatching[ row, col] = false;
						}
					}

					iReturnVal = 6;

					for( int row = 0; row < 5; row++ )
					{
						for( int col = 0; col < 5; col++ )
						{
							m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
						}
					}

					// The break skips the vertical pass once the horizontal line has been kept.
					break;
				}
			}
			else
			{
				for( int row = 0; row < 5; row++ )
				{
					if( m_abChkMatching[ row, 2])
					{
						iSel ++;
					}
				}

				if( iSel == 5)
				{
					for( int col = 0; col < 5; col++ )
					{
						if( col == 2 )
							continue;

						for( int row = 0; row < 5; row++ )
						{
							m_abChkMatching[ row, col] = false;
						}
					}

					iReturnVal = 6;

					for( int row = 0; row < 5; row++ )
					{
						for( int col = 0; col < 5; col++ )
						{
							m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
						}
					}

					break;
				}
			}
		}

		// Stage 2 is result 5: at least three in row 2 and also at least three in column 2, which
		// covers T, L and cross shapes through the base cell.
		if( iReturnVal == (int)BM_eMacthingKind.eNONE )
		{
			// 매칭 검사 초기화
			iSel = 0;
			for( int row = 0; row < 5; row++ )
			{
				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ row, col ] = m_abChkMatchingBase[ row, col ];
				}
			}

			for( int testCnt = 0; testCnt < 2; testCnt++ )
			{
				if( testCnt == 0)
				{
					// An end cell counts only if the cell next to it toward the centre is marked.
					// Example: [2,0] marked but [2,1] not, so [2,0] is dropped.
					if( m_abChkMatching[ 2, 1] == false )
						m_abChkMatching[ 2, 0 ] = false;
					if( m_abChkMatching[ 2, 3 ] == false )
						m_abChkMatching[ 2, 4 ] = false;

					for( int col = 0; col < 5; col++ )
					{
						if( m_abChkMatching[ 2, col])
						{
							iSel ++;
						}
					}

					// This break leaves the two-pass loop, so the vertical test runs only when the
					// horizontal count is at least three.
					if( iSel < 3 )
					{
						break;
					}

					if( iSel >= 3 )
					{
						// This cuts the row to three cells that include the centre. Example:
						// columns 0 to 3 marked, so [2,0] is set and columns 3 and 4 are cleared,
						// leaving 0, 1 and 2.
						if( m_abChkMatching[ 2 , 0 ] == true )
						{
							m_abChkMatching[ 2, 3 ] = false;
							m_abChkMatching[ 2, 4 ] = false;
						}

						if( m_abChkMatching[ 2 , 4 ] == true )
						{
							m_abChkMatching[ 2, 0 ] = false;
							m_abChkMatching[ 2, 1 ] = false;
						}
					}

					// iSel starts again from zero, so the check after the loop counts only the
					// column. The row trimming stays in place because the grid is not copied again
					// before pass 1.
					iSel = 0;
				}
				else
				{
					if( m_abChkMatching[ 1, 2 ] == false )
						m_abChkMatching[ 0, 2 ] = false;
					if( m_abChkMatching[ 3, 2 ] == false )
						m_abChkMatching[ 4, 2 ] = false;

					for( int row = 0; row < 5; row++ )
					{
						if( m_abChkMatching[ row, 2])
						{
							iSel ++;
						}
					}

					if( iSel < 3 )
					{
						break;
					}
					
					if( iSel >= 3 )
					{
						if( m_abChkMatching[ 0 , 2] == true)
						{
							m_abChkMatching[ 3, 2 ] = false;
							m_abChkMatching[ 4, 2 ] = false;
						}

						if( m_abChkMatching[ 4, 2 ] == true )
						{
							m_abChkMatching[ 0, 2 ] = false;
							m_abChkMatching[ 1, 2 ] = false;
						}
					}
				}
			}		
			// Clearing every cell outside row 2 and column 2 keeps just the trimmed row and
			// column.
			if( iSel >= 3 )
			{
				// 4매칭인 경우에만 정보 갱신
				iReturnVal = 5;

				for( int row = 0; row < 5; row++ )
				{
					if( row == 2 )
						continue;

					for( int col = 0; col < 5; col++ )
					{
						if( col == 2 )
							continue;

						m_abChkMatching[ row, col ] = false;
					}
				}

				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
					}
				}
			}
		}


		// Stage 3 is exactly four in row 2 after end trimming, result 4. Example: columns 0 to 3
		// marked gives 4, and the other rows are cleared.
		if( iReturnVal == (int)BM_eMacthingKind.eNONE )
		{
			// 매칭 초기화
			for( int row = 0; row < 5; row++ )
			{
				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ row, col ] = m_abChkMatchingBase[ row, col ];
				}
			}

			iSel = 0;

			if( m_abChkMatching[ 2, 1] == false )
				m_abChkMatching[ 2, 0 ] = false;
			if( m_abChkMatching[ 2, 3 ] == false )
				m_abChkMatching[ 2, 4 ] = false;
			
			for( int col = 0; col < 5; col++ )
			{
				if( m_abChkMatching[ 2, col])
				{
					iSel ++;
				}
			}

			if( iSel == 4 )
			{
				// 4매칭인 경우에만 정보 갱신
				iReturnVal = 4;

				for( int row = 0; row < 5; row++ )
				{
					if( row == 2 )
						continue;

					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatching[ row, col ] = false;
					}
				}

				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
					}
				}
			}
		}


		// Stage 4 is the same test on column 2, exactly four in a column, result 3.
		if( iReturnVal == (int)BM_eMacthingKind.eNONE )
		{
			// 매칭 검사 초기화
			for( int row = 0; row < 5; row++ )
			{
				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ row, col ] = m_abChkMatchingBase[ row, col ];
				}
			}

			iSel = 0;
			if( m_abChkMatching[ 1, 2] == false )
				m_abChkMatching[ 0, 2 ] = false;
			if( m_abChkMatching[ 3, 2 ] == false )
				m_abChkMatching[ 4, 2 ] = false;
			
			for( int row = 0; row < 5; row++ )
			{
				if( m_abChkMatching[ row, 2])
				{
					iSel ++;
				}
			}

			if( iSel == 4 )
			{
				// 4매칭인 경우에만 정보 갱신
				iReturnVal = 3;

				for( int col = 0; col < 5; col++ )
				{
					if( col == 2 )
						continue;

					for( int row = 0; row < 5; row++ )
					{
						m_abChkMatching[ row, col ] = false;
					}
				}

				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
					}
				}
			}
		}


		// Stage 5 tests the four 2x2 squares that contain the centre, result 1. Only the first
		// square found, in the order top-left, top-right, bottom-left, bottom-right, is used.
		if( iReturnVal == (int)BM_eMacthingKind.eNONE )
		{
			// 매칭 검사 초기화
			for( int row = 0; row < 5; row++ )
			{
				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ row, col ] = m_abChkMatchingBase[ row, col ];
				}
			}
			
			// Top-left square. After clearing, the cells kept are the square, [2,3], [3,2], and
			// [0,2] and [2,0] on the square's side.
			if( m_abChkMatching[ 1, 1] == true &&
				m_abChkMatching[ 1, 2] == true &&
				m_abChkMatching[ 2, 1] == true)
			{
				for( int col = 0; col < 5; col++ )
				{
					if( col != 2 )
						m_abChkMatching[ 0, col] = false;
				}

				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ 4, col] = false;
				}

				for( int row = 0; row < 5; row++ )
				{
					if( row != 2 )
						m_abChkMatching[ row, 0] = false;
				}

				for( int row = 0; row < 5; row++ )
				{
					m_abChkMatching[ row, 4] = false;
				}
						
				m_abChkMatching[ 1, 3] = false;
				m_abChkMatching[ 3, 3] = false;
				m_abChkMatching[ 3, 1] = false;

				iReturnVal = 1;

				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
					}
				}
			}
			else if( m_abChkMatching[ 1, 2] == true &&
					m_abChkMatching[ 1, 3] == true &&
					m_abChkMatching[ 2, 3] == true )
			{
				for( int col = 0; col < 5; col++ )
				{
					if( col != 2 )
						m_abChkMatching[ 0, col] = false;
				}

				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ 4, col] = false;
				}

				for( int row = 0; row < 5; row++ )
				{
					m_abChkMatching[ row, 0] = false;
				}

				for( int row = 0; row < 5; row++ )
				{
					if( row != 2 )
						m_abChkMatching[ row, 4] = false;
				}
						
				m_abChkMatching[ 1, 1] = false;
				m_abChkMatching[ 3, 3] = false;
				m_abChkMatching[ 3, 1] = false;

				iReturnVal = 1;

				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
					}
				}
			}
			else if( m_abChkMatching[ 2, 1] == true &&
					m_abChkMatching[ 3, 1] == true &&
					m_abChkMatching[ 3, 2] == true)
			{
				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ 0, col] = false;
				}

				for( int col = 0; col < 5; col++ )
				{
					if( col != 2 )
						m_abChkMatching[ 4, col] = false;
				}

				for( int row = 0; row < 5; row++ )
				{
					if( row != 2 )
						m_abChkMatching[ row, 0] = false;
				}

				for( int row = 0; row < 5; row++ )
				{
					m_abChkMatching[ row, 4] = false;
				}
						
				m_abChkMatching[ 1, 3] = false;
				m_abChkMatching[ 1, 1] = false;
				m_abChkMatching[ 3, 3] = false;

				iReturnVal = 1;

				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
					}
				}
			}
			else if( m_abChkMatching[ 2, 3] == true &&
					m_abChkMatching[ 3, 2] == true &&
					m_abChkMatching[ 3, 3] == true)
			{
				for( int col = 0; col < 5; col++ )
				{
					m_abChkMatching[ 0, col] = false;
				}

				for( int col = 0; col < 5; col++ )
				{
					if( col != 2 )
						m_abChkMatching[ 4, col] = false;
				}

				for( int row = 0; row < 5; row++ )
				{
					m_abChkMatching[ row, 0] = false;
				}

				for( int row = 0; row < 5; row++ )
				{
					if( row != 2 )
						m_abChkMatching[ row, 4] = false;
				}
						
				m_abChkMatching[ 1, 3] = false;
				m_abChkMatching[ 1, 1] = false;
				m_abChkMatching[ 3, 1] = false;

				iReturnVal = 1;

				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
					}
				}
			}
		}

		// 타겟 쿠키 5매칭 쿠키가 아닐 경우에만
		if( iReturnVal == (int)BM_eMacthingKind.eNONE )
		{
			// Stage 6 is a plain three in a line, result 1, and is skipped when the base cookie is
			// eRAINBOW. Row 2 is tried before column 2, each from a fresh copy of the base grid.
			if(tSelCookieBase.eMyKind != BM_eCookieKind.eRAINBOW)
			{
			// 가능한 2종류 3공쿠키 확인
			for( int testCnt = 0; testCnt < 2; testCnt++ )
			{
				// 매칭 검사 초기화
				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatching[ row, col ] = m_abChkMatchingBase[ row, col ];
					}
				}

				iSel = 0;

				if( testCnt == 0)
				{
					if( m_abChkMatching[ 2, 1] == false )
						m_abChkMatching[ 2, 0 ] = false;
					if( m_abChkMatching[ 2, 3 ] == false )
						m_abChkMatching[ 2, 4 ] = false;

					for( int col = 0; col < 5; col++ )
					{
						if( m_abChkMatching[ 2, col])
						{
							iSel ++;
						}
					}

					// 3매칭인 경우에만 정보 갱신
					if( iSel == 3 )
					{
						// Exactly three is required here. Counts of four or five would already
						// have been taken by the stages above.
						iReturnVal = 1;

                        for(int row = 0; row < 5; row++)
                        {
                            if(row != 2)
                            {
                                for(int col = 0; col < 5; col++)
                                {
                                    m_abChkMatching[row, col] = false;
                                }
                            }
                        }

						for( int row = 0; row < 5; row++ )
						{
							for( int col = 0; col < 5; col++ )
							{
								m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
							}
						}

						break;
					}
				}
				else
				{
					if( m_abChkMatching[ 1, 2 ] == false )
						m_abChkMatching[ 0, 2 ] = false;
					if( m_abChkMatching[ 3, 2 ] == false )
						m_abChkMatching[ 4, 2 ] = false;

					for( int row = 0; row < 5; row++ )
					{
						if( m_abChkMatching[ row, 2])
						{
							iSel ++;
						}
					}

					if( iSel == 3 )
					{
						//3매칭인 경우에만 정보 갱신
						iReturnVal = 1;

						for( int col = 0; col < 5; col++ )
						{
							if( col != 2 )
							{
								for( int row = 0; row < 5; row++ )
								{
									m_abChkMatching[ row, col ] = false;
								}
							}
						}

						for( int row = 0; row < 5; row++ )
						{
							for( int col = 0; col < 5; col++ )
							{
								m_abChkMatchingBase[ row, col ] = m_abChkMatching[ row, col ];
							}
						}

						break;
					}
				}
			}
			}
		}

		// 매칭된 경우 확인 종류에 따라 처리
		if( iReturnVal != (int)BM_eMacthingKind.eNONE )
		{
			// Mode 0 only copies the kept shape into the hint grid and changes no cookie.
			if( iReal == 0 )
			{
				// 힌트 정보 저장
				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_sCookieHint.abCookieHint[ row, col ] = m_abChkMatchingBase[ row, col ];
					}
				}
			}
			else if( iReal == 1 )
			{
				// Mode 1 looks for the marked cell whose own match is strongest, then processes
				// the match from that cell.
				int iReturn;
				int iReturnVal2 = iReturnVal;

				// The kept shape is saved in m_abChkMatchingCheck first, because the nested calls
				// below overwrite m_abChkMatchingBase.
				for( int row = 0; row < 5; row++ )
				{
					for( int col = 0; col < 5; col++ )
					{
						m_abChkMatchingCheck[ row, col ] = m_abChkMatchingBase[ row, col ];
					}
				}

				int iXBase = iIdxX;
				int iYBase = iIdxY;

				// 매칭 쿠키 중 가장 큰 매칭 위치 찾기
				for( int row = -2; row < 3; row++ )
				{
					for( int col = -2; col < 3; col ++ )
					{
						if( m_abChkMatchingCheck[ row + 2, col + 2 ] == true )
						{ 
							
							iNewX = iIdxX + col;
							iNewY = iIdxY + row;

							if( iNewX < m_iStartTile1 || iNewX >= m_iStartTile1 + 9 )		// X 위치 검사
							{
								continue;
							}
							if( iNewY < m_iStartTile2 || iNewY >= m_iStartTile2 + 9 ) // Y 위치 검사
							{
								continue;
							}
							if( m_acCookie[ iNewY, iNewX ] == null )
								continue;

							// Mode 2 only computes the code. The comparison is strict, so on a tie
							// the earlier cell keeps its place, and the base cell wins if no
							// neighbour does better. Example: base result 1 and a neighbour result
							// 4 moves the base to that neighbour.
							iReturn = Check_CookieMathching( iNewY, iNewX, 2, false );
							if( iReturn > iReturnVal2 )
							{
								iReturnVal2 = iReturn;
								iXBase = iIdxX + col;
								iYBase = iIdxY + row;
							}
						}
					}
				}

				// 가장 큰 매칭 위치 기준으로 매칭 처리
				Check_CookieMathching( iYBase, iXBase, 3, false);
			}
			else if( iReal == 3 )
			{
				// Mode 3 passes the base cell, the code and the kept grid to Process_Matching.
				Process_Matching( iIdxY, iIdxX, iReturnVal, m_abChkMatchingBase );
			}
		}

		// Every path that gets this far resets the base cookie's iMatching before returning, even
		// when mode 3 has just processed a match.
		tSelCookieBase.iMatching = (int)BM_eMacthingKind.eNONE;
		return iReturnVal;
	}//..
	
	/// <summary>
	/// idx2 is the row and idx1 the column. Tries to move the cookie one cell: first straight along
	/// its tile's block direction, then to two diagonal sides. Returns true only if a move was
	/// started.
	/// </summary>
	public bool BM_Process_AutoMove( int idx2, int idx1 )
	{
		bool bMoving = false; BM_cCookie cAutoCookie, cSelCookie;
		int iNewX = 0, iNewY = 0;

		cSelCookie = m_acCookie[ idx2, idx1 ];

		if( cSelCookie.bMoving == true ) { return bMoving; }
		if( cSelCookie.bShowtime == true ) { return bMoving; }
		// 타겟 옮길 타겟 쿠키 있을 시 스킵
		if( cSelCookie.iTarIdx1 != -1 ) { return bMoving; }
		if( cSelCookie.iTarIdx2 != -1 ) { return bMoving; }

		// A cookie whose tile has no direction never auto-moves.
		m_iCookieDirAutoMove[ 0 ] = BM_GetBlockDir( idx2, idx1 );		// 타일블락 방향
		if( m_iCookieDirAutoMove[ 0 ] == eTILE_DIR.eDIR_NONE )
			return bMoving;
		
		// The two diagonal candidates come from GetSideDirMoving with side 0 and side 1.
		m_iCookieDirAutoMove[ 1 ] = GetSideDirMoving( m_iCookieDirAutoMove[ 0 ], 0 );
		m_iCookieDirAutoMove[ 2 ] = GetSideDirMoving( m_iCookieDirAutoMove[ 0 ], 1 );

		// 대상 쿠키 블락 방향 → 옆방향 → 옆방향 순으로 이동 쿠키 배치 가능 여부 확인
		for( int i = 0; i < 3; i++ )
		{
			// Step 0 uses the four straight directions and steps 1 and 2 use the four diagonals.
			if( i == 0 )
			{
				switch( m_iCookieDirAutoMove[ i ] )
				{
					case eMOVE_DIR.en_DOWN:
						iNewX = idx1;
						iNewY = idx2 + 1;
						break;
					case eMOVE_DIR.en_UP:
						iNewX = idx1;
						iNewY = idx2 - 1;
						break;
					case eMOVE_DIR.en_LEFT:
						iNewX = idx1 - 1;
						iNewY = idx2;
						break;
					case eMOVE_DIR.en_RIGHT:
						iNewX = idx1 + 1;
						iNewY = idx2;
						break;
				}
			}
			else
			{
				switch( m_iCookieDirAutoMove[ i ] )
				{
					case eMOVE_DIR.en_LEFT_DOWN:
						iNewX = idx1 - 1;
						iNewY = idx2 + 1;
						break;
					case eMOVE_DIR.en_LEFT_UP:
						iNewX = idx1 - 1;
						iNewY = idx2 - 1;
						break;
					case eMOVE_DIR.en_RIGHT_UP:
						iNewX = idx1 + 1;
						iNewY = idx2 - 1;
						break;
					case eMOVE_DIR.en_RIGHT_DOWN:
						iNewX = idx1 + 1;
						iNewY = idx2 + 1;
						break;
				}
			}

			// 맵 사이즈 체크
			if( iNewX < 0 || iNewX >= m_iMapSizeW ) continue;
			if( iNewY < 0 || iNewY >= m_iMapSizeH ) continue;
			// 파이프 타일 방향 갱신
			if( i == 0 )
			{
				// For a straight move into a pipe tile, the target becomes the cell one step past
				// the pipe's exit, taken from the exit tile and exit direction in m_asPipeInfo.
				if( m_asTile[ iNewY, iNewX ].iD1_34 > 0 )
				{
					int iPX = m_asPipeInfo[ m_asTile[ iNewY, iNewX ].iD1_34 ].iPipeOutTileX;
					int iPY = m_asPipeInfo[ m_asTile[ iNewY, iNewX ].iD1_34 ].iPipeOutTileY;
					
					switch( m_asPipeInfo[ m_asTile[ iNewY, iNewX ].iD1_34 ].iPipeOutDir )
					{
						case eMOVE_DIR.en_DOWN:
							iNewX = iPX; iNewY = iPY + 1;
							break;
						case eMOVE_DIR.en_UP:
							iNewX = iPX; iNewY = iPY - 1;
							break;
						case eMOVE_DIR.en_LEFT:
							iNewX = iPX - 1; iNewY = iPY;
							break;
						case eMOVE_DIR.en_RIGHT:
							iNewX = iPX + 1; iNewY = iPY;
							break;
					}
				}
			}

			// 확인 대상 타일 확인
			if( BM_IsBlockTile( iNewY, iNewX ) == true ) { continue; }
			// The target must not be a block tile, must be a cookie tile, must be empty and must
			// not already be claimed by another incoming cookie.
			if( BM_IsCookieTile( iNewY, iNewX ) == false ) { continue; }
			if( m_acCookie[ iNewY, iNewX ] != null ) { continue; }
			if( IsComingCookie( iNewY, iNewX ) == true ) { continue; }

			// 목적지 → 옆블록 → 옆블록 순으로 이동하는 블록에서 파이프 통과없이 바로 이동가능 체크
			if( i == 0 )
			{
				// A straight move needs no further check. The source slot is set to null at once,
				// so the cookie is then tracked only through lMovingCookie and its own move.
				cAutoCookie = m_acCookie[ idx2, idx1 ];
				lMovingCookie.Add( cAutoCookie );	// 이동 쿠키 리스트 추가
				m_acCookie[ idx2, idx1 ] = null;	// 현재 쿠키 제거
				cAutoCookie.BM_AutoMoveCookie( idx2, idx1, iNewY, iNewX );
				bMoving = true;
				break;
			}
			else
			{
				// A diagonal move also needs CanMoveCookieTile. The first side that passes wins,
				// so the side from GetSideDirMoving(…, 0) has priority.
				if( CanMoveCookieTile( idx2, idx1, iNewY, iNewX ) == true )
				{
					cAutoCookie = m_acCookie[ idx2, idx1 ];
					lMovingCookie.Add( cAutoCookie );	// 이동 쿠키 리스트 추가
					m_acCookie[ idx2, idx1 ] = null;	// 현재 쿠키 제거
					cAutoCookie.BM_AutoMoveCookie( idx2, idx1, iNewY, iNewX );
					
					bMoving = true;
					break;
				}
			}
		}

		return bMoving;
	}//..

	/// <summary>
	/// Called repeatedly; each call handles at most one rainbow entry and one other entry from
	/// lShowtimeExplode. It does nothing unless showtime matching is active and a game is running.
	/// </summary>
	void BM_Process_ExplodeSpecialCookie()
	{
		// 샤우타임 쿠키 체한 지난 경우 패스
		if( bShowtimeMatching == false ) { return; }
		// 게임 중이지 않은 경우 패스
		if( bPlayGame == false )	{ return; }

		// An empty list switches showtime matching off, so later calls return at once until
		// BM_AddShowList sets the flag again.
		if( lShowtimeExplode.Count == 0 )
		{
			bShowtimeMatching = false;
			return;
		}

		// 시간 확인
		if( acTimeCall == null )
		{
			// A short timer is started only when some rainbow entry has a zero explode count and
			// has not yet started.
			for( int i = 0; i < lShowtimeExplode.Count; i++ )
			{
				if( lShowtimeExplode[ i ].iShowtimeExplodeCnt == 0 )
				{
					if( lShowtimeExplode[ i ].bExplodeStart == false )
					{
						if( lShowtimeExplode[ i ].bRainbowEvent == true )
						{
							acTimeCall = new BM_cTimeCall( 0.01f );
							break;
						}
					}
				}
			}
		}
		else
		{
			// While the timer runs it is only advanced. The rainbow entry is handled on the call
			// that finds it finished.
			if( acTimeCall.BM_Finished == false )
			{
				acTimeCall.Update();
			}
			else
			{
				BM_cCookie cSelCookie;
				
				for( int i = 0; i < lShowtimeExplode.Count; i++ )
				{
					if( lShowtimeExplode[ i ].iShowtimeExplodeCnt == 0 )
					{
						if( lShowtimeExplode[ i ].bExplodeStart == false )
						{
							if( lShowtimeExplode[ i ].bRainbowEvent == true )
							{
								// The first qualifying entry decides the outcome, so one with type
								// eNONE stops the search and leaves later entries for another
								// cycle.
								if( lShowtimeExplode[ i ].iSCookieType == BM_eMatchingItemKind.eNONE )
									break;

								// If the cell still holds a cookie and BM_RemoveTileBlock reports
								// success, the cookie is settled and its effects are removed along
								// with its list entry. Otherwise the explosion is worked out
								// normally.
								cSelCookie = m_acCookie[ lShowtimeExplode[ i ].iIdxY, lShowtimeExplode[ i ].iIdxX ];

								// 주변 스핀타일 폭파 효과 계산
								if( cSelCookie != null && BM_RemoveTileBlock( 3, cSelCookie.iRow, cSelCookie.iCol, 0 ) == true )
								{
									cSelCookie.BM_OcilScale( false );

							        cSelCookie.iMatching = 2;
							        cSelCookie.bShowtime = false;
									// 폭발 쿠키 색상 이펙트 제거
									if( cSelCookie.goRainbowHit != null )
										Destroy( cSelCookie.goRainbowHit );
									if( cSelCookie.goRainbowEf != null )
										Destroy( cSelCookie.goRainbowEf );

									// 리스트에서 현재 이펙트 제거
									BM_DeleteShowList( lShowtimeExplode[ i ].iShowtimeIndex );
								}
								else
								{
									// This path runs for an empty cell or when BM_RemoveTileBlock
									// returns false.
									BM_CalExplodeSpecialCookie( i );
								}

								break;
							}
						}
					}
				}

				// The timer is dropped, so the next call can start another one for the next
				// rainbow entry.
				acTimeCall = null;
            }
		}

		// 리스트에서 아직 폭발하지 않은 일반 폭발 쿠키 확인
		int iNotNon = -1;

		// Only the first non-rainbow entry that has not started is taken, so entries are handled
		// in the list's sorted order.
		for( int i = 0; i < lShowtimeExplode.Count; i++ )
		{
			if( lShowtimeExplode[ i ].bExplodeStart == false )
			{
				if( lShowtimeExplode[ i ].bRainbowEvent == false )
				{
					iNotNon = i;
					break;
				}
			}
		}

		if( iNotNon > -1 )
		{
			int iType = lShowtimeExplode[ iNotNon ].iSCookieType;

			if( iType != BM_eMatchingItemKind.eNONE )
			{
				// A count of 0 processes the entry and sets the count to 1. The next two calls
				// raise it to 2 and then 3, which resets it to 0, so one entry is processed on
				// every third call.
				if( iExplodeCalCnt == 0 )
				{
					BM_CalExplodeSpecialCookie( iNotNon );
					iExplodeCalCnt = 1;
				}
				else
				{
					iExplodeCalCnt ++;
					// 3개 처리했으면 초기화
					if( iExplodeCalCnt > 2 )
						iExplodeCalCnt = 0;

				}
			}
		}
	}
		
	/// <summary>
	/// Removes only the first entry carrying the given showtime index, and does nothing if no entry
	/// has it.
	/// </summary>
	public void BM_DeleteShowList( int iIdx )
	{
		for( int i = 0; i < lShowtimeExplode.Count; i++ )
		{
			if( lShowtimeExplode[ i ].iShowtimeIndex == iIdx )
			{
				lShowtimeExplode.Remove( lShowtimeExplode[ i ] );
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns one more than the highest index in use, e.g. indices 3 and 7 give 8, or 1 for an
	/// empty list. It never returns 0, which BM_AddShowList uses to mean a cookie is not listed.
	/// </summary>
	int BM_FindShowListEmptyIndex()
	{
		int iEmptyIdx = 1;

		if( lShowtimeExplode.Count > 0 )
		{
			int iMaxIdx = 0;
			for( int i = 0; i < lShowtimeExplode.Count; i++ )
			{
				if( lShowtimeExplode[ i ].iShowtimeIndex > iMaxIdx )
					iMaxIdx = lShowtimeExplode[ i ].iShowtimeIndex;
			}
			iEmptyIdx = iMaxIdx + 1;
		}
		else
		{
			iEmptyIdx = 1;
		}

		// Past 1,000,000 the numbering restarts at 1.
		if( iEmptyIdx > 1000000 )
		{
			iEmptyIdx = 1;
		}

		return iEmptyIdx;
	}

	/// <summary>
	/// Queues a special-cookie explosion at the cookie's current cell. A cookie with a non-zero
	/// m_iShowListIdx is taken as already queued and ignored.
	/// </summary>
	public void BM_AddShowList( BM_cCookie cSelCookie, int iTarY, int iTarX, int iType )
	{
		if( cSelCookie.m_iShowListIdx != 0 )
			return;

		bShowtimeMatching = true;
		_sShowtimeExplode		stSetVal;
		stSetVal = new _sShowtimeExplode();
		stSetVal.iShowtimeIndex = BM_FindShowListEmptyIndex();
		stSetVal.iSCookieType = iType;
		stSetVal.iIdxX = cSelCookie.iCol;
		stSetVal.iIdxY = cSelCookie.iRow;

		// A target row of -100 marks a rainbow entry, and the stored target row becomes -1.
		if( iTarY == -100 )
		{
			stSetVal.bRainbowEvent = true;
			iTarY = -1;
		}
		else
		{
			stSetVal.bRainbowEvent = false;
		}

		stSetVal.iTarIdxX = iTarX;
		stSetVal.iTarIdxY = iTarY;
		stSetVal.iShowtimeExplodeCnt = 0;
		stSetVal.iShowtimeExplodeProCnt = 0;
		stSetVal.bExplodeStart = stSetVal.bExplodeEnd = false;

		lShowtimeExplode.Add( stSetVal );

        // The list is rebuilt sorted by row, then column, then type. Code that picks the first
        // qualifying entry therefore handles cells top row first.
        lShowtimeExplode = lShowtimeExplode
            .OrderBy( sel => sel.iIdxY )
            .ThenBy( sel => sel.iIdxX )
            .ThenBy( sel => sel.iSCookieType )
            .ToList();
			
        // Storing the index blocks a second add for the same cookie.
        cSelCookie.m_iShowListIdx = stSetVal.iShowtimeIndex;
    }

	/// <summary>
	/// Reports whether a cookie being removed is a special cookie not yet queued at its cell. With
	/// bReal false nothing is added, so it can be used as a query.
	/// </summary>
	public bool CheckDieCookieSpecialMatching( BM_cCookie cSelCookie, bool bReal )
	{
		if( cSelCookie == null )
		{
			return false;
		}
		// A cookie at row 0, column 0 is never treated as special.
		if( cSelCookie.iCol == 0 && cSelCookie.iRow == 0 )
		{
			return false;
		}

		// 배치 가능한 타일인지 확인
		if( BM_IsMatchingCookieTile( cSelCookie.iRow, cSelCookie.iCol ) == false )
		{
			return false;
		}
		
		int iSkType = GetCookieSpecialType( cSelCookie.eMyKind );
		
		// 샤이타임 쿠키 by 자동 매칭
		// 동일 위치 쿠키는 계산 처리 안 함
		if( iSkType != BM_eMatchingItemKind.eNONE )
		{
			// 리스트에서 이미 있는 쿠키 진행정보 확인
			bool bReEx = true;
			// An entry with the same special type at the same cell means this explosion is already
			// queued.
			for( int i = 0; i < lShowtimeExplode.Count; i++ )
			{
				if( lShowtimeExplode[ i ].iSCookieType == iSkType )
				{
					if( lShowtimeExplode[ i ].iIdxX == cSelCookie.iCol )
					{
						if( lShowtimeExplode[ i ].iIdxY == cSelCookie.iRow )
						{
							bReEx= false;
							break;
						}
					}
				}
			}

			if( bReEx == true )
			{
				// The result is true whether or not the entry is added; bReal only decides the
				// add.
				if( bReal == true )
				{
					BM_AddShowList( cSelCookie, -1, -1, iSkType );
				}
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Turns the cookie at (iRow, iCol) into its eChangeCookie kind and updates its sprite. A
	/// change kind of eNONE only logs and leaves the cookie as it was.
	/// </summary>
	public void ChangeColorCookie( int iRow, int iCol, int iShowtimeListType )
	{
		BM_cCookie tBC = m_acCookie[ iRow, iCol ];

		if( tBC.eChangeCookie == BM_eCookieKind.eNONE )
		{
			Debug.Log("에러!! ChangeColorCookie 체인지 쿠키값 0");
			return;
		}

		tBC.eMyKind = tBC.eChangeCookie;
		tBC.eMyShuffleKind = tBC.eChangeCookie;

		tBC.SetSpriteRendererValue();
		// Sprites are indexed from kind value 1, e.g. a kind whose value is 3 uses
		// m_asprCookies[2].
		tBC.sprrdrCookie.sprite = m_asprCookies[ (int)tBC.eChangeCookie - 1 ];

		// Type 0 marks the cookie with iMatching 2 and stops its scale oscillation. Any other type
		// flags it as showtime, so matching and auto-move skip it.
		if( iShowtimeListType == 0 )
		{
			tBC.iMatching = 2;
			tBC.BM_OcilScale( false );
		}
		else
		{
			tBC.bShowtime = true;
		}
	}

	/// <summary>
	/// Applies eChangeCookie the same way as ChangeColorCookie but without the eNONE guard. A list
	/// index of 0 or more also flags showtime and records the rainbow list index.
	/// </summary>
	public void ChangeCookie( BM_cCookie cSelCookie, int iShowtimeListIdx )
	{
		cSelCookie.eMyKind = cSelCookie.eChangeCookie;
		cSelCookie.eMyShuffleKind = cSelCookie.eChangeCookie;

		cSelCookie.SetSpriteRendererValue();
		cSelCookie.sprrdrCookie.sprite = m_asprCookies[ (int)cSelCookie.eChangeCookie - 1 ];
		
		if( iShowtimeListIdx > -1 )
		{
			cSelCookie.bShowtime = true;
			cSelCookie.iRainbowShowListIdx = iShowtimeListIdx;
		}
	}
}
