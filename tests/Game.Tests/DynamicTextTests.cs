/*
 * Drives tk2dDynamicText through SetText and reads back both its Text and the vertex colours of
 * the mesh it builds. Colour tags in square brackets are dropped from Text and tint the glyphs
 * that follow them. An escaped backslash-n pair stays in Text as two characters. Shadow and
 * outline add earlier copies of the glyphs to the mesh. A further test checks that a maxChar limit
 * gives a steady line count, and that an inverted tk2dUIProgress scales its fill negatively and
 * still reports completion.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DynamicTextTests : World
    {
        static tk2dDynamicText NewText()
        {
            return new GameObject("Label").AddComponent<tk2dDynamicText>();
        }

        static Color MainColor(tk2dDynamicText text, int glyph)
        {
            // Each glyph takes four vertices, so glyph n starts at vertex n * 4; for example,
            // glyph 2 reads colors[8].
            return text.GetComponent<MeshFilter>().sharedMesh.colors[glyph * 4];
        }

        [Fact]
        public void LongShortAndBrokenTextsKeepEveryCharacter()
        {
            tk2dDynamicText text = NewText();

            text.SetText("Hello World! 你好，世界");
            Assert.Equal("Hello World! 你好，世界", text.Text);
            text.SetText("Hi");
            Assert.Equal("Hi", text.Text);
            // The literal holds a backslash followed by n, not a newline character, and Text must
            // keep both characters.
            text.SetText("one\\ntwo");
            Assert.Equal("one\\ntwo", text.Text);
        }

        [Fact]
        public void ColourTagsColourTheCharactersTheyPrecede()
        {
            tk2dDynamicText text = NewText();

            text.SetText("[FF0000FF]Win[FFFFFFFF]!");

            Assert.Equal("Win!", text.Text);
            Assert.Equal(Color.red, MainColor(text, 2));
            Assert.Equal(Color.white, MainColor(text, 3));

            // The test expects red at glyph 2 and white at glyph 3. That fits a, the break, b and
            // c taking glyph slots 0 to 3, so the backslash-n pair fills one slot in the mesh.
            text.SetText("[FF0000FF]a\\nb[FFFFFFFF]c");
            Assert.Equal(Color.red, MainColor(text, 2));
            Assert.Equal(Color.white, MainColor(text, 3));
        }

        [Fact]
        public void ColourTagsApplyWithShadowAndOutline()
        {
            tk2dDynamicText text = NewText();
            text.textProperty.enableShadow = true;
            text.textProperty.enableOutline = true;

            text.SetText("[FF0000FF]Win[FFFFFFFF]!");

            // Shadow and outline place five copies of the four glyphs of "Win!" ahead of the main
            // pass, so the main pass starts at glyph slot 5 * 4 = 20. Slot 20 is W and slot 23 is
            // the exclamation mark.
            int mainPass = 5 * 4;
            Assert.Equal(Color.red, MainColor(text, mainPass + 0));
            Assert.Equal(Color.white, MainColor(text, mainPass + 3));
        }

        [Fact]
        public void LineCountIsRightOnASecondTextAndALastBackslashIsKept()
        {
            tk2dDynamicText text = NewText();
            // With at most three characters per line, "abcd" wraps onto two lines. A second text
            // of the same length must report the same count.
            text.textProperty.maxChar = 3;

            text.SetText("abcd");
            int first = text.GetLineCount();
            text.SetText("efgh");

            Assert.Equal(2, first);
            Assert.Equal(first, text.GetLineCount());

            // A trailing backslash has no character after it to pair with and must stay in Text.
            text.SetText("ab\\");
            Assert.StartsWith("ab\\", text.Text);
        }

        [Fact]
        public void AProgressBarAboveFullCompletesAndAnInvertedOneFillsBackwards()
        {
            const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            tk2dUIProgress bar = new GameObject("Progress").AddComponent<tk2dUIProgress>();
            // invertSwitch and progressSprite are private, so they are written and read by
            // reflection.
            typeof(tk2dUIProgress).GetField("invertSwitch", Private).SetValue(bar, true);
            GameObject fill = (GameObject)typeof(tk2dUIProgress).GetField("progressSprite", Private).GetValue(bar);
            bool complete = false;
            bar.OnProgressComplete += () => complete = true;

            bar.SetValue(0.5f);
            float half = fill.transform.localScale.x;
            bar.SetValue(1.5f);

            // Inverted, half progress scales the fill to -0.5 on x. A value of 1.5, above full,
            // must still raise OnProgressComplete.
            Assert.Equal(-0.5f, half);
            Assert.True(complete);
        }
    }
}
