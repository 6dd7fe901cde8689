// Stand-in for DOTween: the shortcut extensions (transform, sprite and UI tweens, DOKill).
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float L(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        static Vector3 L(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(L(a.x, b.x, p), L(a.y, b.y, p), L(a.z, b.z, p));
        }

        static Color L(Color a, Color b, float p)
        {
            return new Color(L(a.r, b.r, p), L(a.g, b.g, p), L(a.b, b.b, p), L(a.a, b.a, p));
        }

        static Tweener Make(object target, float duration, Func<Action<float>> startup)
        {
            return new Tweener(target, duration, startup);
        }

        // One float, read by get when the tween starts and written back through set.
        static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            return Make(target, duration, () =>
            {
                float s = get();
                return p => set(L(s, endValue, p));
            });
        }

        // Shortest turn per axis, like DOTween's RotateMode.Fast.
        static Vector3 Shortest(Vector3 from, Vector3 to)
        {
            Vector3 r = to;
            r.x = from.x + Delta(from.x, to.x);
            r.y = from.y + Delta(from.y, to.y);
            r.z = from.z + Delta(from.z, to.z);
            return r;
        }

        static float Delta(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        public static int DOKill(this Component target)
        {
            return TweenEngine.KillWhere(t => ReferenceEquals(t.m_target, target));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                var s = target.position;
                return p => target.position = L(s, endValue, p);
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.position.x, x =>
            {
                var v = target.position;
                v.x = x;
                target.position = v;
            }, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                var s = target.localPosition;
                return p => target.localPosition = L(s, endValue, p);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localPosition.x, x =>
            {
                var v = target.localPosition;
                v.x = x;
                target.localPosition = v;
            }, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localPosition.y, x =>
            {
                var v = target.localPosition;
                v.y = x;
                target.localPosition = v;
            }, endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                var s = target.localScale;
                return p => target.localScale = L(s, endValue, p);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localScale.x, x =>
            {
                var v = target.localScale;
                v.x = x;
                target.localScale = v;
            }, endValue);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localScale.y, x =>
            {
                var v = target.localScale;
                v.y = x;
                target.localScale = v;
            }, endValue);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                var s = target.eulerAngles;
                var e = Shortest(s, endValue);
                return p => target.eulerAngles = L(s, e, p);
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                var s = target.localEulerAngles;
                var e = Shortest(s, endValue);
                return p => target.localEulerAngles = L(s, e, p);
            });
        }

        // A straight-line path from the current position through the waypoints, at even speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return Make(target, duration, () =>
            {
                var points = new Vector3[path.Length + 1];
                points[0] = target.position;
                path.CopyTo(points, 1);
                var lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                {
                    lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
                }
                float total = lengths[points.Length - 1];
                return p =>
                {
                    if (points.Length == 1)
                    {
                        return;
                    }
                    float d = total * p;
                    int i = 1;
                    while (i < points.Length - 1 && d > lengths[i])
                    {
                        i++;
                    }
                    float seg = lengths[i] - lengths[i - 1];
                    target.position = L(points[i - 1], points[i], seg > 0 ? (d - lengths[i - 1]) / seg : 1f);
                };
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.anchoredPosition.x, x =>
            {
                var v = target.anchoredPosition;
                v.x = x;
                target.anchoredPosition = v;
            }, endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Float(target, duration, () => target.color.a, x =>
            {
                var v = target.color;
                v.a = x;
                target.color = v;
            }, endValue);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Float(target, duration, () => target.color.a, x =>
            {
                var v = target.color;
                v.a = x;
                target.color = v;
            }, endValue);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, duration, () => target.alpha, x => target.alpha = x, endValue);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                var s = target.color;
                return p => target.color = L(s, endValue, p);
            });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                var s = target.color;
                return p => target.color = L(s, endValue, p);
            });
        }

        // Types the end text in, character by character; with richText a tag counts as nothing
        // and appears whole.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            return Make(target, duration, () =>
            {
                string s = target.text ?? string.Empty;
                int visible = 0;
                for (int i = 0; i < endValue.Length; i++)
                {
                    if (richTextEnabled && endValue[i] == '<' && endValue.IndexOf('>', i) > 0)
                    {
                        i = endValue.IndexOf('>', i);
                        continue;
                    }
                    visible++;
                }
                return p =>
                {
                    int n = (int)Math.Round(visible * Math.Max(0f, Math.Min(1f, p)));
                    var sb = new StringBuilder();
                    for (int i = 0; i < endValue.Length; i++)
                    {
                        if (richTextEnabled && endValue[i] == '<' && endValue.IndexOf('>', i) > 0)
                        {
                            int close = endValue.IndexOf('>', i);
                            sb.Append(endValue, i, close - i + 1);
                            i = close;
                            continue;
                        }
                        if (n == 0)
                        {
                            break;
                        }
                        sb.Append(endValue[i]);
                        n--;
                    }
                    if (s.Length > sb.Length)
                    {
                        sb.Append(s, sb.Length, s.Length - sb.Length);
                    }
                    target.text = sb.ToString();
                };
            });
        }
    }
}
