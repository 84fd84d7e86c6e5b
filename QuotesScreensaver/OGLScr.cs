/*
 * Runs the full-screen screensaver: coloured squares fall diagonally across a GLUT window while a
 * quote from a QuoteDB sits on a black panel at a random spot. Screensaver reads the screen size
 * and the registry settings, starts a timer that picks a new quote every delayTime seconds, builds
 * the boxes and then hands control to GLUT. Idle moves the boxes and requests a redraw, and
 * Display paints them and lays the quote out again whenever anotherQuote is set. All state lives
 * in static fields shared by these callbacks and the timer thread. Keyboard and MouseCallback end
 * the process, or change the quote or the speed.
 */
using System;
using System.Timers;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using QuoteLib;

namespace QuotesScreensaver
{
    /// <summary>
    /// One falling square: the top-left corner of the square, its side length, its horizontal
    /// direction v (1 moves right, -1 moves left) and an RGB colour in 0..1. Each one is built
    /// outside the window, above it and on the side opposite its direction, so it drifts into view.
    /// </summary>
    class moveBox
    {
        public float x;
        public float y;
        public int width;
        public int height;
        public int v;
        public float r;
        public float g;
        public float b;

        public moveBox(int _winWidth, int _winHeight) : this(_winWidth, _winHeight, 1) { }
        public moveBox(int _winWidth, int _winHeight, int seed)
        {
            // Multiplying by the caller's index gives boxes built in the same nonzero millisecond
            // different seeds, so they do not all come out identical.
            Random s = new Random(DateTime.Now.Millisecond * seed);
            // Even odds for either direction.
            if(s.Next(0, 1000) >= 500) v = -1;
            else v = 1;
            
            // For a 1080-pixel-high window the side is 324 to 863 pixels, since the upper bound of
            // Next is exclusive.
            width = s.Next((int)(_winHeight * 0.3), (int)(_winHeight * 0.8));
            height = width;
            // A box moving right starts wholly left of the window, and a box moving left starts
            // wholly right of it.
            if(v == 1) x = s.Next(-(2 * _winWidth), -width);
            else x = s.Next(_winWidth + width, 2 * _winWidth);
            // Starts above the top edge; with the projection set in Init, y grows downward, so
            // Idle carries it into view.
            y = s.Next(-(2 * _winHeight), 0);
            // Each channel is 0 to 0.999 in steps of 0.001.
            r = s.Next(0, 1000) / 1000f;
            g = s.Next(0, 1000) / 1000f;
            b = s.Next(0, 1000) / 1000f;
        }
    }

    class OGLScr
    {
        public static int _winWidth = 640;               //Width of window
        public static int _winHeight = 480;              //Height of window
        /// <summary>
        /// The world bounds equal the window size, so drawing coordinates are pixels with the
        /// origin at the top-left corner.
        /// </summary>
        public static double _worldTop = 0;               //World Top
        public static double _worldBottom = _winHeight;   //World Bottom
        public static double _worldLeft = 0;              //World Left
        public static double _worldRight = _winWidth;     //World Right

        /// <summary>
        /// These initial values stay in effect when the registry lacks a value; loadSettings
        /// overwrites them with any value it parses.
        /// </summary>
        public static int noOfBoxes = 75;
        /// <summary>
        /// Seconds between automatic quote changes; Screensaver converts it to milliseconds.
        /// </summary>
        public static int delayTime = 10;
        public static System.Timers.Timer moveTimer;
        public static moveBox[] boxes;

        /// <summary>
        /// Set by the timer and the Space key, and cleared by Display once it has laid out the new
        /// quote; it starts true so the first frame lays one out.
        /// </summary>
        public static bool anotherQuote = true;
        public static QuoteDB myQuotes;
        /// <summary>
        /// myQuote is the next quote to show, written by the timer thread and the key handler;
        /// currentQuote is the quote Display is drawing, copied from myQuote at layout time.
        /// </summary>
        public static Quote myQuote;
        public static Quote currentQuote;

        public static string quotesFilename = "QuotesScreensaver.xml";
        /// <summary>
        /// Baseline position of the first quote line, chosen at random in Display.
        /// </summary>
        public static int xQuote;
        public static int yQuote;
        public static int xQuoteSize;
        public static int yQuoteSize;

        /// <summary>
        /// Pixels each box moves per Idle call, set by the number keys.
        /// </summary>
        public static float speed = 1.0f;

        /// <summary>
        /// Index 0 and 1 return the width and height of the primary screen.
        /// </summary>
        [DllImport("user32.dll")] public static extern int GetSystemMetrics(int nIndex);

        public static void Screensaver()
        {
            _worldRight = _winWidth = GetSystemMetrics(0);
            _worldBottom = _winHeight = GetSystemMetrics(1);

            // Must run before the timer and the box array are made, since they read delayTime and
            // noOfBoxes.
            loadSettings();

            // For example, a delay of 10 gives a 10000 ms interval, which repeats.
            moveTimer = new System.Timers.Timer(delayTime * 1000);
            moveTimer.Elapsed += new ElapsedEventHandler(moveTimer_Elapsed);
            moveTimer.Start();

            boxes = new moveBox[noOfBoxes];

            for(int i = 0; i < noOfBoxes; i++) {
                boxes[i] = new moveBox(_winWidth, _winHeight, i+1);
            }

            // The window must exist before Init, because GL calls need the context that
            // glutCreateWindow makes.
            Tao.FreeGlut.Glut.glutInit();
            Tao.FreeGlut.Glut.glutInitDisplayMode(Tao.FreeGlut.Glut.GLUT_RGB | Tao.FreeGlut.Glut.GLUT_DOUBLE);
            Tao.FreeGlut.Glut.glutInitWindowSize(_winWidth, _winHeight);
            Tao.FreeGlut.Glut.glutInitWindowPosition(100, 100);
            Tao.FreeGlut.Glut.glutCreateWindow("Quotes Screensaver");
            Tao.FreeGlut.Glut.glutFullScreen();

            Init();


            Tao.FreeGlut.Glut.glutDisplayFunc(new Tao.FreeGlut.Glut.DisplayCallback(Display));
            Tao.FreeGlut.Glut.glutReshapeFunc(new Tao.FreeGlut.Glut.ReshapeCallback(Reshape));
            Tao.FreeGlut.Glut.glutKeyboardFunc(new Tao.FreeGlut.Glut.KeyboardCallback(Keyboard));
            Tao.FreeGlut.Glut.glutMouseFunc(new Tao.FreeGlut.Glut.MouseCallback(MouseCallback));
            Tao.FreeGlut.Glut.glutIdleFunc(new Tao.FreeGlut.Glut.IdleCallback(Idle));

            // The process ends through Environment.Exit in Keyboard and MouseCallback.
            Tao.FreeGlut.Glut.glutMainLoop();        
        }

        /// <summary>
        /// Runs on a timer thread, not on GLUT's, so it only sets fields that the next Display call
        /// picks up.
        /// </summary>
        private static void moveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            myQuote = myQuotes.RandomSelect();
            anotherQuote = true;
        }

        public static void loadSettings()
        {
            try
            {
                RegistryKey settingsKey = Registry.CurrentUser;
                // A missing key yields null, and the next call then throws, which sends control to
                // the catch block.
                settingsKey = settingsKey.OpenSubKey("SOFTWARE\\AltaLia\\QuotesScreensaver", false);

                // Values are stored as strings; a value that is not a number makes Parse throw,
                // which also goes to the catch block.
                String noOfBoxesKey    = (String)settingsKey.GetValue("noOfBoxes", null);
                if (noOfBoxesKey != null)
                {
                    noOfBoxes = (Int32.Parse(noOfBoxesKey));
                    Console.WriteLine(noOfBoxes);
                }
                String delayTimeKey    = (String)settingsKey.GetValue("DelayTime", null);
                if (delayTimeKey != null)
                {
                    delayTime = (Int32.Parse(delayTimeKey));
                }
                // A missing LoadFile value throws here as well; otherwise the file is loaded and a
                // first quote picked.
                String loadFileKey     = settingsKey.GetValue("LoadFile", null).ToString();
                if (loadFileKey != null)
                {
                    quotesFilename = loadFileKey;
                    myQuotes = QuoteDB.LoadXml(quotesFilename);
                    myQuote = myQuotes.RandomSelect();
                }
                settingsKey.Close();
            }
            catch
            {
                // Writes default values for later runs; noOfBoxes and delayTime in memory keep
                // whatever value they already had, and quotes load from quotesFilename as it
                // stands.
                RegistryKey settingsKey = Registry.CurrentUser;
                RegistryKey appKey = settingsKey.CreateSubKey("SOFTWARE\\AltaLia\\QuotesScreensaver");
                appKey.SetValue("noOfBoxes", "50");
                appKey.SetValue("DelayTime", "15");
                appKey.SetValue("LoadFile", "QuotesScreensaver.xml");
                appKey.Close();
                settingsKey.Close();
                myQuotes = QuoteDB.LoadXml(quotesFilename);
                myQuote = myQuotes.RandomSelect();
                
            }
        }


        /// <summary>
        /// Sets a black background and a pixel-sized projection with y pointing down; it is called
        /// after the window is created and again from Reshape.
        /// </summary>
        public static void Init()
        {
            Tao.OpenGl.Gl.glClearColor(0f, 0f, 0f, 0.0f);

            Tao.OpenGl.Gl.glMatrixMode(Tao.OpenGl.Gl.GL_PROJECTION);
            Tao.OpenGl.Gl.glLoadIdentity();

            Tao.OpenGl.Gl.glOrtho(_worldLeft, _worldRight, _worldBottom, _worldTop, -1.0, 1.0);
        }


        /// <summary>
        /// Each frame draws all boxes first, so the quote panel drawn after them covers them. The
        /// quote layout is computed only when a new quote is due and reused on later frames.
        /// </summary>
        public static void Display()
        {
            Tao.OpenGl.Gl.glClear(Tao.OpenGl.Gl.GL_COLOR_BUFFER_BIT);
            Tao.OpenGl.Gl.glPushMatrix();

            for (int i = 0; i < noOfBoxes; i++)
            {
                Tao.OpenGl.Gl.glColor3f(boxes[i].r, boxes[i].g, boxes[i].b);
                Tao.OpenGl.Gl.glRectf(boxes[i].x, boxes[i].y, boxes[i].x + boxes[i].width,  boxes[i].y + boxes[i].height);
            }

            // x counts characters since the last line break, cx is the pixel width of the current
            // line and yLines is the vertical offset of the current line.
            int x = 0;
            int cx = 0;
            int yLines = 0;
            if(anotherQuote){
                // Cleared before myQuote is read, so a quote that the timer swaps in meanwhile
                // raises the flag again and is laid out on the next frame.
                anotherQuote = false;
                currentQuote = myQuote;
                if(currentQuote == null) {
                    currentQuote = new Quote("This quotes file is empty, please select another file from the " +
                    "screensaver settings or add a quote to this one using Quotes.", "","");                   
                }

                Random s = new Random(DateTime.Now.Millisecond*(int)(DateTime.Now.Ticks));
                int max = 0;
                // This measuring pass uses the same wrapping rule as the drawing pass below, so
                // both must change together or the panel will not fit the text.
                for (int j = 0; j < currentQuote.GetQuote().Length; j++)
                {
                    x++;
                    char c = currentQuote.GetQuote()[j];
                    // A line ends at a newline, or at the first space once more than 70 characters
                    // have passed since the last break; that character is dropped and not
                    // measured. A word is never split.
                    if((c == '\n')||((x > 70)&&(c == ' '))){
                        yLines += 20;
                        Tao.OpenGl.Gl.glRasterPos2d(xQuote, yQuote + yLines);
                        x=0;
                        if(cx > max) max = cx;
                        cx = 0;
                    } 
                    else cx += Tao.FreeGlut.Glut.glutBitmapWidth(Tao.FreeGlut.Glut.GLUT_BITMAP_HELVETICA_18, c);
                }
                if(cx > max) max = cx;

                // The author sits 40 pixels below the last quote line, and its width counts toward
                // the panel width.
                if(currentQuote.GetAuthor() != ""){
                    cx = 0;
                    yLines += 40;
                    Tao.OpenGl.Gl.glRasterPos2d(xQuote, yQuote + yLines);
                    for (int a = 0; a < currentQuote.GetAuthor().Length; a++)
                    {
                        char c = currentQuote.GetAuthor()[a];
                        cx += Tao.FreeGlut.Glut.glutBitmapWidth(Tao.FreeGlut.Glut.GLUT_BITMAP_HELVETICA_18, c);
                    }
                    if(cx > max) max = cx;
                }
                
                // A 10-pixel margin on the right and bottom.
                xQuoteSize = max + 10;
                yQuoteSize = yLines + 10;

                // The panel is placed at random but kept on screen. For example, with a height of
                // 1080 and yQuoteSize 110, yQuote falls between 30 and 959. A panel that leaves
                // no room for that range falls back to a small fixed one.
                if(_winHeight - yQuoteSize - 10 >= 30) yQuote = s.Next(30, _winHeight - yQuoteSize - 10);
                else yQuote = s.Next(25, 30);
                if(_winWidth - xQuoteSize - 10 >= 20) xQuote = s.Next(20, _winWidth - xQuoteSize - 10);
                else xQuote = s.Next(15, 20);
            }
            
            // The panel reaches 10 pixels left of the text and 20 above the first baseline, so the
            // first line, which is drawn upward from its baseline, lies inside it.
            Tao.OpenGl.Gl.glColor3f(0, 0, 0);
            Tao.OpenGl.Gl.glRectf(xQuote-10, yQuote-20, xQuote + xQuoteSize, yQuote + yQuoteSize);

            Tao.OpenGl.Gl.glColor3f(1, 1, 1);
            Tao.OpenGl.Gl.glRasterPos2d(xQuote, yQuote);

            yLines = 0;
            x = 0;
            // Drawing pass: glutBitmapCharacter advances the raster position after each character,
            // and break characters are skipped rather than drawn.
            for (int a = 0; a < currentQuote.GetQuote().Length; a++)
            {
                x++;
                char c = currentQuote.GetQuote()[a];
                if((c == '\n')||((x > 70)&&(c == ' '))){
                    yLines += 20;
                    Tao.OpenGl.Gl.glRasterPos2d(xQuote, yQuote + yLines);
                    x=0;
                } else Tao.FreeGlut.Glut.glutBitmapCharacter(Tao.FreeGlut.Glut.GLUT_BITMAP_HELVETICA_18, c);
            }

            // Positioned even for an empty author, in which case nothing is drawn.
            yLines += 40;
            Tao.OpenGl.Gl.glRasterPos2d(xQuote, yQuote + yLines);
            for (int a = 0; a < currentQuote.GetAuthor().Length; a++)
            {
                char c = currentQuote.GetAuthor()[a];
                Tao.FreeGlut.Glut.glutBitmapCharacter(Tao.FreeGlut.Glut.GLUT_BITMAP_HELVETICA_18, c);
            }
            
            Tao.OpenGl.Gl.glPopMatrix();
            Tao.FreeGlut.Glut.glutSwapBuffers();
        }

        /// <summary>
        /// Keeps the viewport and window size in step with the window, and Init then reloads the
        /// projection from the world bounds.
        /// </summary>
        static void Reshape(int width, int height)
        {
            Tao.OpenGl.Gl.glViewport(0, 0, width, height);
            _winWidth = width;
            _winHeight = height;

            Init();
        }


        /// <summary>
        /// Keys arrive as ASCII codes.
        /// </summary>
        static void Keyboard(byte key, int x, int y)
        {
            switch (key)
            {
                case 27:             // ESCAPE key
                    Environment.Exit(0);
                    break;
                case 13:             // Return key
                    Environment.Exit(0);
                    break;
                case 32:             // Space key
                    // Restarting the timer makes the next automatic change come a full delay after
                    // this manual one.
                    moveTimer.Stop();
                    myQuote = myQuotes.RandomSelect();
                    anotherQuote = true;
                    moveTimer.Start();
                    break;
				// Number keys pick the speed in pixels per Idle call: 1 stops the boxes and 0 is
				// fastest at 20.
				case 49:	// 1 key
					speed = 0.0f;
					break;
				case 50:	// 2 key
					speed = 0.25f;
					break;
				case 51:	// 3 key
					speed = 0.50f;
					break;
				case 52:	// 4 key
					speed = 1.00f;
					break;
				case 53:	// 5 key
					speed = 2.00f;
					break;
				case 54:	// 6 key
					speed = 3.00f;
					break;
				case 55:	// 7 key
					speed = 5.00f;
					break;
				case 56:	// 8 key
					speed = 7.00f;
					break;
				case 57:	// 9 key
					speed = 10.00f;
					break;
				case 48:	// 0 key
					speed = 20.00f;
					break;
            }
        }

        /// <summary>
        /// Only a left-button press ends the screensaver; the middle and right buttons do nothing.
        /// </summary>
        static void MouseCallback(int button, int state, int x, int y)
        {
            if (state == Tao.FreeGlut.Glut.GLUT_DOWN)
            {
                switch (button)
                {
                    case Tao.FreeGlut.Glut.GLUT_LEFT_BUTTON:
                        Environment.Exit(0);
                        break;
                    case Tao.FreeGlut.Glut.GLUT_MIDDLE_BUTTON:
                        break;
                    case Tao.FreeGlut.Glut.GLUT_RIGHT_BUTTON:
                        break;
                }
            }
        }

        /// <summary>
        /// Each call moves every box speed pixels down and speed pixels sideways in direction v;
        /// for example, at speed 2 with v = -1, x falls by 2 and y rises by 2, a 45-degree path.
        /// </summary>
        static void Idle()
        {
            for (int i = 0; i < noOfBoxes; i++)
            {
                boxes[i].x = boxes[i].x + (speed * boxes[i].v);
                boxes[i].y = boxes[i].y + speed;
                // Once the top edge passes the bottom of the window, the box is rebuilt above the
                // screen; a box that drifts off a side is kept until it passes the bottom.
                if(boxes[i].y > _winHeight) boxes[i] = new moveBox(_winWidth, _winHeight, i+1);
            }
            Tao.FreeGlut.Glut.glutPostRedisplay();
        }
    }
}
