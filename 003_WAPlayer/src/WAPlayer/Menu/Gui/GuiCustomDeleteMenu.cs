/*
 * Draws the confirmation screen for deleting the selected custom adventure and acts on its two
 * choices each frame. Update animates the shared title-menu scene. It prints the adventure's name
 * and creator from the CustomLevelList arrays at index CustomLevelListSelected, and highlights
 * whichever option is under the mouse. Confirming removes every file in that adventure's folder,
 * then the folder itself and its entry in NewAdventures, and switches to GuiCustomSelectMenu.
 * Declining or pressing Escape switches there without deleting anything.
 */
using BlitzEngine;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;
using static BlitzEngine.Blitz3D;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GlobalGraphicsDefine;
using static QuaveRia.Particles;
using static QuaveRia.GameMath;
using static QuaveRia.Content;
using static WAPlayer.Player;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Menu.MenuDefine;
using static WAPlayer.Menu.Menu;
using static WAPlayer.Core.Sound;

namespace WAPlayer.Menu.Gui
{
    public class GuiCustomDeleteMenu : GuiBase
    {
        public override void Init()
        {
            OnInit();
        }

        public override void OnInit()
        {

        }

        public override void Update()
        {
            MenuTimer++;
            // Mouse input is re-armed only once both buttons are up; a click below sets
            // NonResponsive, so one held press triggers a single action.
            if (!MouseDown(1) && !MouseDown(2))
            {
                MouseGameMode = MouseGameModes.Responsive;
            }
            // Maps the mouse to cursor space at depth 20. In widescreen x runs from -13.28 at the
            // left edge to 13.345 at the right; otherwise it runs from -10 to 10. In both, y runs
            // from 7.5 at the top to -7.5 at the bottom.
            if (Widescreen)
            {
                PositionEntity(MouseCursor, -13.28f + 26.625f * MouseX() / GfxWidth, 7.5f - 15f * MouseY() / GfxHeight, 20f, false);
            }
            else
            {
                PositionEntity(MouseCursor, -10f + 20f * MouseX() / GfxWidth, 7.5f - 15f * MouseY() / GfxHeight, 20f, false);
            }
            HideEntity(TitleMenuEntity[1]);
            HideEntity(TitleMenuEntity[2]);
            TurnEntity(TitleMenuEntity[79], 0f, 0f, 0.006f, false);
            // Stars 81–99 drift down-left by an amount that grows with the index, so they move at
            // different speeds; star 90 moves -0.009 in x and -0.018 in y per frame.
            for (int i = 81; i <= 99; i++)
            {
                TranslateEntity(TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0f, false);
                // A star that falls below y -12 is replaced by a fresh copy of StarMesh at a
                // random x in -60..90, y 65, depth 145 and scale 0.8–1.
                if (EntityY(TitleMenuEntity[i], false) < -12f)
                {
                    FreeEntity(TitleMenuEntity[i]);
                    TitleMenuEntity[i] = CopyEntity(StarMesh, null);
                    RotateEntity(TitleMenuEntity[i], -90f, 0f, 0f, false);
                    float num = Rnd(0.8f, 1f);
                    ScaleEntity(TitleMenuEntity[i], num, num, num, false);
                    EntityFX(TitleMenuEntity[i], 1);
                    PositionEntity(TitleMenuEntity[i], Rnd(-60f, 90f), 65f, 145f, false);
                }
                TurnEntity(TitleMenuEntity[i], 0f, 0.5f, 0f, false);
            }
            // Resetting the rotation first keeps the sine-driven turn from accumulating across
            // frames, so entity 60 sways instead of spinning.
            RotateEntity(TitleMenuEntity[60], -90f, 0f, 0f, false);
            TurnEntity(TitleMenuEntity[60], 0f, 5f * Sin((MenuTimer % 360f)), 0f, false);
            var text = "Delete Custom Adventure?";
            // The left edge is moved back by half the character count to center the line; "by" (2
            // characters) starts at x 24.
            DisplayText(text, 25f - 0.5f * text.Length, 4.5f, 1f, 1f, 255, 255, 0);
            text = "------------------------";
            DisplayText(text, 25f - 0.5f * text.Length, 5.3f, 1f, 1f, 255, 255, 0);
            text = CustomLevelListName[CustomLevelListSelected];
            DisplayText(text, 25f - 0.5f * text.Length, 7.5f, 1f, 1f, 255, 255, 255);
            text = "by";
            DisplayText(text, 25f - 0.5f * text.Length, 8.45f, 1f, 1f, 255, 255, 0);
            text = CustomLevelListCreator[CustomLevelListSelected];
            DisplayText(text, 25f - 0.5f * text.Length, 9.5f, 1f, 1f, 255, 255, 255);
            text = "Please Confirm:";
            DisplayText(text, 25f - 0.5f * text.Length, 12f, 1f, 1f, 255, 255, 0);
            text = "Yes, Delete This Adventure";
            // Hover bands use an 800x600 layout scaled by GfxHeight/600. Yes covers y 340–370 and
            // No covers 370–405, so at 1200 pixels high Yes spans 680–740.
            if (MouseY() > 340 * GfxHeight / 600f && MouseY() < 370 * GfxHeight / 600f)
            {
                // The added '>' and '<' lengthen the string by two, so the line starts at 24
                // instead of 25 and stays centered (24 - 0.5*len equals 25 - 0.5*(len+2)). Sin and
                // Cos of MenuTimer add a small wobble.
                DisplayText(">" + text + "<", 24f - 0.5f * text.Length + 0.1f * Sin((MenuTimer % 360f)), 13.5f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
            }
            else
            {
                DisplayText(text, 25f - 0.5f * text.Length, 13.5f, 1f, 1f, 200, 200, 200);
            }
            text = "No, Keep This Adventure";
            if (MouseY() > 370 * GfxHeight / 600f && MouseY() < 405 * GfxHeight / 600f)
            {
                DisplayText(">" + text + "<", 24f - 0.5f * text.Length + 0.1f * Sin((MenuTimer % 360f)), 15f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
            }
            else
            {
                DisplayText(text, 25f - 0.5f * text.Length, 15f, 1f, 1f, 200, 200, 200);
            }
            if (MouseDown(1) && MouseGameMode == MouseGameModes.Responsive)
            {
                MouseGameMode = MouseGameModes.NonResponsive;
                if (MouseY() > 340 * GfxHeight / 600f && MouseY() < 370 * GfxHeight / 600f)
                {
                    PlaySoundFXNow(132);
                    // Lists the adventure's folder and deletes each entry. NextFile returns an
                    // empty name once the listing is exhausted, which ends the loop. The folder is
                    // emptied first so that DeleteDir can then remove it.
                    var myDir = ReadDir(GlobalDirName + "/Custom/Adventures/" + CustomLevelListFileName[CustomLevelListSelected]);
                    var myFileName = "";
                    while (true)
                    {
                        myFileName = NextFile(myDir);
                        // "." and ".." are directory entries, not files, and are skipped.
                        if ((!string.IsNullOrEmpty(myFileName)) && myFileName != "." && myFileName != "..")
                        {
                            DeleteFile(GlobalDirName + "/Custom/Adventures/" + CustomLevelListFileName[CustomLevelListSelected] + "/" + myFileName);
                        }

                        if (string.IsNullOrEmpty(myFileName))
                        {
                            break;
                        }
                    }
                    CloseDir(myDir);
                    DeleteDir(GlobalDirName + "/Custom/Adventures/" + CustomLevelListFileName[CustomLevelListSelected]);
                    // Removes the deleted folder name from the 1-based NewAdventures list by
                    // shifting later entries down one slot and decrementing the count; only the
                    // first match is removed.
                    for (int i = 1; i <= NofNewAdventures; i++)
                    {
                        if (NewAdventures[i] == CustomLevelListFileName[CustomLevelListSelected])
                        {
                            NewAdventures[i] = "";
                            for (int j = i; j <= NofNewAdventures; j++)
                            {
                                NewAdventures[j] = NewAdventures[j + 1];
                            }
                            NofNewAdventures--;
                            break;
                        }
                    }
                    MenuManager.SetContent(new GuiCustomSelectMenu());
                }
                if (MouseY() > 370 * GfxHeight / 600f && MouseY() < 405 * GfxHeight / 600f)
                {
                    PlaySoundFXNow(130);
                    MenuManager.SetContent(new GuiCustomSelectMenu());
                    // -16 marks "no selection", the same value the hub select screen tests for.
                    CustomLevelListSelected = -16;
                }
            }
        }

        /// <summary>
        /// Escape calls EndMenu before switching back to the custom adventure list; nothing is
        /// deleted.
        /// </summary>
        public override void OnEscape()
        {
            EndMenu();
            MenuManager.SetContent(new GuiCustomSelectMenu());
        }


    }
}
