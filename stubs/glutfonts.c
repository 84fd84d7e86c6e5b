/*
 * Stand-in for the font ids of the Windows freeglut.dll. Tao.FreeGlut passes those ids
 * (GLUT_BITMAP_9_BY_15 is 2 ... GLUT_BITMAP_HELVETICA_18 is 8), while Linux freeglut wants the
 * address of its font symbols. This maps each id to the GLUT_BITMAP_* macro of <GL/freeglut.h>
 * and calls the real freeglut function. Tao.FreeGlut.dll.config beside the .exe routes
 * glutBitmapWidth and glutBitmapCharacter here; every other GLUT call goes to freeglut itself.
 */
#include <stdint.h>
#include <GL/freeglut.h>

static void *linux_font(void *font)
{
    switch ((intptr_t)font) {
    case 2: return GLUT_BITMAP_9_BY_15;
    case 3: return GLUT_BITMAP_8_BY_13;
    case 4: return GLUT_BITMAP_TIMES_ROMAN_10;
    case 5: return GLUT_BITMAP_TIMES_ROMAN_24;
    case 6: return GLUT_BITMAP_HELVETICA_10;
    case 7: return GLUT_BITMAP_HELVETICA_12;
    case 8: return GLUT_BITMAP_HELVETICA_18;
    default: return font;
    }
}

int glutfonts_BitmapWidth(void *font, int character)
{
    return glutBitmapWidth(linux_font(font), character);
}

void glutfonts_BitmapCharacter(void *font, int character)
{
    glutBitmapCharacter(linux_font(font), character);
}
