/*
 * Captures a handwritten signature as strokes of points drawn onto an offscreen bitmap loaded from
 * an image chosen by two flags. A mouse down starts a stroke, each move inside the bitmap adds a
 * point and draws a segment, and a mouse up stores the stroke as a Point array in the lines list
 * and raises SignatureUpdate. OnPaint copies the bitmap to the screen, and SignatureBits
 * serializes the lines through SignatureData together with the control size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace NorleRio
    {
        /// <summary>
        /// SignatureControl allows users to easily get an electronic signature
        /// signature with the minimum of fuss.Simply add SignatureControl
        /// to your Form, and subscribe to its SignatureUpdate events.
        /// </summary>
        public class SignatureControl: Control
        {
            public event EventHandler SignatureUpdate;
            /// <summary>
            /// The live list of strokes, each a Point array; DrawSignature replaces the list, so a
            /// reference taken earlier stops seeing new strokes.
            /// </summary>
            public System.Collections.ArrayList Lines
            {
                get{ return (_lines); }
            }
            Pen _pen = new Pen(Color.Black);
            Bitmap _bmp;
            Graphics _graphics = null;
            ArrayList _lines = new ArrayList();
            ArrayList _points = new ArrayList();
            bool _upsideDown;
            Point _lastPoint = new Point(0,0);
            bool _osdFlag;
            bool _vgaFlag;
            bool _collectPoints;
            /// <summary>
            /// Setting it drops all strokes and reloads the background image, because Clear is
            /// called.
            /// </summary>
            public bool OSDFlag       {
            	get	{	return( _osdFlag);	}
            	set{
            		_osdFlag = value;
            		Clear();
				}
			}

            /// <summary>
            /// The setter ignores its value; DrawSignature is the way to load stored bytes.
            /// </summary>
            public byte[] SignatureBits
            {
                get { return SignatureData.GetBytes(Width, Height, _lines); }
                set {}
            }

            public SignatureControl()
            {
            	// if VGA then make line 2 pixels wide	
				_vgaFlag = (Screen.PrimaryScreen.Bounds.Height== 640);
                this.InitSig(true, false);
            }
            public SignatureControl(bool upsideDown, bool osdFlag)
            {
            	// if VGA then make line 2 pixels wide	
				_vgaFlag = (Screen.PrimaryScreen.Bounds.Height== 640);
                this.InitSig(upsideDown, osdFlag);
            }

            private void InitSig(bool upsideDown, bool osdFlag)
            {
				if( _vgaFlag)
					_pen.Width = 2.0f;
                _upsideDown = upsideDown;
                _osdFlag = osdFlag;
                this.InitMemoryBitmap();
            }

            protected override void Dispose(bool disposing)
            {
                if (_bmp != null) _bmp.Dispose();
                _pen.Dispose();
                if (_graphics != null) _graphics.Dispose();
                _lines.Clear();
                _points.Clear();
                base.Dispose(disposing);
            }
            /// <summary>
            /// Decodes the bytes through SignatureData, makes its strokes the current lines and
            /// draws each stroke with at least two points onto the bitmap, which shows on the next
            /// paint. Whatever was already drawn on the bitmap stays.
            /// </summary>
            public void DrawSignature(byte[] bits)
            {
              SignatureData signatureData = new SignatureData(bits);
              this._lines = signatureData.Lines;
              foreach (Point[] points in _lines)
              {
                  if (points.Length > 1) _graphics.DrawLines(_pen, points);
              }
            }
            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.DrawImage(_bmp, 0, 0);
            }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
                //don't erase background
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                // A second down while a stroke is open is ignored, so a stroke always starts at
                // the first pressed point.
                if (!_collectPoints)
                {
                	_collectPoints = true;
                    _lastPoint.X  = e.X;
                    _lastPoint.Y = e.Y;
                    _points.Clear();
                    _points.Add (_lastPoint);
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp (e);
                // make sure we've witnessed a pen down event first!
                if (_collectPoints)
                {
                	_collectPoints = false;
                    // The ArrayList holds boxed Points; copying them gives the Point array form
                    // that DrawSignature iterates. A tap with no movement still adds a one-point
                    // stroke.
                    Point[] ps = new Point[_points.Count];
                    for (int i=0; i < _points.Count; i++)
                    {
                        Point pt = (Point) _points[i];
                        ps[i].X = pt.X;
                        ps[i].Y = pt.Y;
                    }
                    _lines.Add (ps);
                    _points.Clear();
                    RaiseSignatureUpdateEvent();
                }
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                //ignore motions outside our window
                base.OnMouseMove (e);
                // Only coordinates above zero and no greater than the bitmap's width and height
                // are kept; other moves are dropped without ending the stroke.
                if (_collectPoints && e.X <= _bmp.Width && e.X > 0 && e.Y <= _bmp.Height && e.Y > 0)
                {
                    _points.Add (new Point(e.X, e.Y));
                    // Each segment starts at the last kept point, so dropped moves leave a
                    // straight line across the gap.
                    _graphics.DrawLine (_pen, _lastPoint.X, _lastPoint.Y, e.X, e.Y);
                    _lastPoint.X  = e.X;
                    _lastPoint.Y = e.Y;
                    Invalidate();
                }
            }

            public void Clear()
            {
                // Only finished strokes are dropped; reloading the bitmap erases the drawing.
                _lines.Clear();
                InitMemoryBitmap();
                Invalidate();
            }
            private void InitMemoryBitmap()
            {
                // The old Graphics draws on the old bitmap, so both are disposed before the next
                // image is loaded.
                if (_graphics != null) _graphics.Dispose();
                if (_bmp != null) _bmp.Dispose();
            	if( _osdFlag)
            	{
	                if (_upsideDown)
	                	_bmp = Global.LoadImage("osdsigninv.png");
	                else
	                	_bmp = Global.LoadImage("osdsign.png");
				}else{
	                if (_upsideDown)
	                	_bmp = Global.LoadImage("sign_here.png");
	                else
	                	_bmp = Global.LoadImage("sign_here_inv.png");
				}
                // Draws into a new bitmap each time; the previous bitmap and Graphics are disposed above.
                _graphics = Graphics.FromImage(_bmp);

            }
            /// <summary>
            /// Called once per finished stroke from OnMouseUp, after the stroke is in the lines
            /// list, so handlers can read it at once.
            /// </summary>
            private void RaiseSignatureUpdateEvent()
            {
                // The += operator generates thread-safe code, so we copy our delegate to
                // a local variable first. If our event was not null (ie, has subscribers),
                // then fire it.
                EventHandler signatureEventHandler = SignatureUpdate;
                if (signatureEventHandler != null)
                    signatureEventHandler(this, EventArgs.Empty);
            }
        }
    }
