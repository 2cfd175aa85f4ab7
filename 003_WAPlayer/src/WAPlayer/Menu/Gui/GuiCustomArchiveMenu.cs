/*
 * Runs the per-frame archive screen for the selected custom adventure: it animates the title
 * backdrop, shows the adventure's name and creator, lists up to six user tags, and handles typing
 * a new tag and mouse clicks. A tag is filed by an empty <tag>.tag file in the adventure's folder;
 * the file's presence alone decides filing, and clicking a listed tag toggles it. FileUnder also
 * appends a tag not yet known to CustomTag and saves the list through SaveCustomTags. Back and
 * Escape both return to GuiCustomSelectMenu.
 */
using System;
using System.IO;
using BlitzEngine;
using QuaveRia;
using static BlitzEngine.Blitz3D;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GlobalGraphicsDefine;
using static QuaveRia.Particles;
using static QuaveRia.GameMath;
using static WAPlayer.Player;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Menu.MenuDefine;
using static WAPlayer.Menu.Menu;
using static WAPlayer.Core.Sound;

namespace WAPlayer.Menu.Gui
{
    // ARCHIVE in the custom adventure list: files the selected adventure under a tag (<adventure>/<tag>.tag, Current.tags)
    public class GuiCustomArchiveMenu : GuiBase
    {
        /// <summary>
        /// Text typed so far for a new tag, at most 20 characters; cleared after Enter files it.
        /// </summary>
        private string _newTag = "";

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
            // The mouse becomes responsive again only when both buttons are up, so each press acts
            // once in the click handling below.
            if (!MouseDown(1) && !MouseDown(2))
            {
                MouseGameMode = MouseGameModes.Responsive;
            }
            // Maps screen pixels onto the cursor plane at depth 20: mid-screen gives x 0, the top
            // edge y 7.5 and the bottom -7.5; widescreen spans 26.625 units across instead of 20.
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
            // Stars 81..99 drift down and left, faster for higher indices; one that falls below
            // -12 is freed and replaced by a fresh star copy at y 65 with random x and scale.
            for (int i = 81; i <= 99; i++)
            {
                TranslateEntity(TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0f, false);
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
            // Resetting the rotation first keeps entity 60 swinging within 5 degrees instead of
            // accumulating turns.
            RotateEntity(TitleMenuEntity[60], -90f, 0f, 0f, false);
            TurnEntity(TitleMenuEntity[60], 0f, 5f * Sin((MenuTimer % 360f)), 0f, false);

            string dir = GlobalDirName + "/Custom/Adventures/" + CustomLevelListFileName[CustomLevelListSelected];
            var text = "Archive Custom Adventure";
            DisplayText(text, 25f - 0.5f * text.Length, 4.5f, 1f, 1f, 255, 255, 0);
            text = "------------------------";
            DisplayText(text, 25f - 0.5f * text.Length, 5.3f, 1f, 1f, 255, 255, 0);
            text = CustomLevelListName[CustomLevelListSelected];
            DisplayText(text, 25f - 0.5f * text.Length, 7.5f, 1f, 1f, 255, 255, 255);
            text = "by";
            DisplayText(text, 25f - 0.5f * text.Length, 8.45f, 1f, 1f, 255, 255, 0);
            text = CustomLevelListCreator[CustomLevelListSelected];
            DisplayText(text, 25f - 0.5f * text.Length, 9.5f, 1f, 1f, 255, 255, 255);
            text = "File Under:";
            DisplayText(text, 25f - 0.5f * text.Length, 11.5f, 1f, 1f, 255, 255, 0);

            // the user's tags, 6 shown; a filed one is white
            int clicked = -1;
            // Only the six tags from CustomTagBegin are listed; the hovered row is the only one
            // that can be clicked, and a tag counts as filed while its file exists.
            for (int t = 0; t < 6 && CustomTagBegin + t < NofCustomTags; t++)
            {
                text = CustomTag[CustomTagBegin + t];
                bool filed = File.Exists(dir + "/" + text + ".tag");
                if (Over(12.5f + t))
                {
                    DisplayText(">" + text + "<", 24f - 0.5f * text.Length + 0.1f * Sin((MenuTimer % 360f)), 12.5f + t + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
                    clicked = CustomTagBegin + t;
                }
                else
                {
                    DisplayText(text, 25f - 0.5f * text.Length, 12.5f + t, 1f, 1f, filed ? 255 : 150, filed ? 255 : 150, filed ? 255 : 150);
                }
            }

            // new tag, typed as a profile name
            text = "New Tag: " + _newTag + (MenuTimer % 60 < 30 ? "_" : " ");
            DisplayText(text, 25f - 0.5f * text.Length, 18.8f, 1f, 1f, 255, 255, 255);
            int key = GetKey();
            // Enter files a non-blank trimmed tag, Backspace drops the last character, and
            // letters, digits and space are appended while under 20 characters; other keys are
            // ignored.
            if (key == 13 && !string.IsNullOrEmpty(_newTag.Trim()))
            {
                FileUnder(dir, _newTag.Trim());
                _newTag = "";
            }
            else if (key == 8 && _newTag.Length > 0)
            {
                _newTag = _newTag.Substring(0, _newTag.Length - 1);
            }
            else if (((key >= 65 && key <= 90) || (key >= 97 && key <= 122) || (key >= 48 && key <= 57) || key == 32) && _newTag.Length < 20)
            {
                _newTag += (char)key;
            }

            text = "Remove From Archives";
            if (Over(20.3f))
            {
                DisplayText(">" + text + "<", 24f - 0.5f * text.Length + 0.1f * Sin((MenuTimer % 360f)), 20.3f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
            }
            else
            {
                DisplayText(text, 25f - 0.5f * text.Length, 20.3f, 1f, 1f, 200, 200, 200);
            }
            text = "Back";
            if (Over(21.5f))
            {
                DisplayText(">" + text + "<", 24f - 0.5f * text.Length + 0.1f * Sin((MenuTimer % 360f)), 21.5f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
            }
            else
            {
                DisplayText(text, 25f - 0.5f * text.Length, 21.5f, 1f, 1f, 200, 200, 200);
            }

            // A click acts once per press; on the hovered tag an existing file is deleted,
            // otherwise the tag is filed.
            if (MouseDown(1) && MouseGameMode == MouseGameModes.Responsive)
            {
                MouseGameMode = MouseGameModes.NonResponsive;
                if (clicked >= 0)
                {
                    PlaySoundFXNow(131);
                    if (File.Exists(dir + "/" + CustomTag[clicked] + ".tag"))
                    {
                        File.Delete(dir + "/" + CustomTag[clicked] + ".tag");
                    }
                    else
                    {
                        FileUnder(dir, CustomTag[clicked]);
                    }
                }
                if (Over(20.3f))
                {
                    PlaySoundFXNow(132);
                    // Removing deletes every .tag file in the adventure's folder but leaves the
                    // tag list unchanged.
                    foreach (string tag in Directory.GetFiles(dir, "*.tag"))
                    {
                        File.Delete(tag);
                    }
                }
                if (Over(21.5f))
                {
                    PlaySoundFXNow(130);
                    MenuManager.SetContent(new GuiCustomSelectMenu());
                }
            }
        }

        public override void OnEscape()
        {
            EndMenu();
            MenuManager.SetContent(new GuiCustomSelectMenu());
        }

        // the mouse is on the text line at y
        private static bool Over(float y)
        {
            // Scales the mouse to a 600-pixel-high screen and compares it with the row centre 20 +
            // 24.92 * y; e.g. y 20.3 is centred near 525.9 and hit within 12.5 either side.
            return Math.Abs(MouseY() * 600f / GfxHeight - (20f + 24.92f * y)) < 12.5f;
        }

        private static void FileUnder(string dir, string tag)
        {
            // The empty file is written first, so filing happens even when the tag is already
            // listed; a tag is appended and the list saved only when no user tag matches it
            // case-insensitively.
            File.WriteAllBytes(dir + "/" + tag + ".tag", new byte[0]);
            for (int t = CustomTagBegin; t < NofCustomTags; t++)
            {
                if (string.Equals(CustomTag[t], tag, StringComparison.OrdinalIgnoreCase)) return;
            }
            CustomTag[NofCustomTags++] = tag;
            SaveCustomTags();
        }
    }
}
