/*
 * Records hand-drawn strokes, rasterizes them into small grayscale grids and scores how closely
 * two drawings match. A Glyph owns an ordered list of GlyphFragment strokes, built point by point
 * through AddFigure and AddPoint or all at once from a JSON object. Rasterize renders every stroke
 * into its own PixelSize-square float grid, with values from 0 to 1, by stamping soft dots along
 * the points. Compare needs this glyph rasterized first. It redraws each stroke of the other glyph
 * moved and scaled onto each of its own strokes, scores every pair by ink overlap, then pairs
 * strokes greedily and averages the chosen scores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Glyphs
{
    public class Glyph
    {
        /// <summary>
        /// Leaves DrawingMode at Manual and RasterizeParams unset, so
        /// Rasterize(RasterizeParameters, float) has to be called before the parameterless
        /// overload.
        /// </summary>
        public Glyph(float textureSize)
        {
            this.TextureSize = textureSize;
        }
        /// <summary>
        /// Supplying a step switches to Auto mode, where rasterization joins consecutive points
        /// with lines instead of stamping each point alone.
        /// </summary>
        public Glyph(float textureSize, float step)
            : this(textureSize)
        {
            this.Step = step;
            this._mode = GlyphDrawingMode.Auto;
        }
        /// <summary>
        /// Загрузка Glyph из json-объекта
        /// </summary>
        /// <param name="json"></param>
        public Glyph(PNetJson.JSONValue json)
        {
            TextureSize = (float)json["texture_size"];

            // The JSON carries pixel_size and thick, so a loaded glyph can be rasterized with the
            // parameterless Rasterize; DrawingMode stays Manual.
            RasterizeParams = new RasterizeParameters { PixelSize = (int)json["pixel_size"], Thick = (float)json["thick"] };

            var points = (from p in json["points"]
                          select new Vector2((float)p["x"], (float)p["y"])).ToArray();
            var figures = (from p in json["figures"]
                           select (int)p).ToArray();

            // figures lists start offsets into points, and each consecutive pair bounds one
            // stroke: figures [0, 5, 9] gives strokes from points 0 to 4 and 5 to 8. With one
            // entry or none, all points form a single stroke.
            if (figures.Length > 1)
            {
                for (int i = 1; i < figures.Length; i++)
                {
                    var pts = points.Skip(figures[i - 1]).Take(figures[i] - figures[i - 1]).ToList();
                    // This fragment constructor computes the stroke's center and size at once, so
                    // Params is usable before any rasterization.
                    _fragments.Add(new GlyphFragment(pts, TextureSize, RasterizeParams));
                }
            }
            else
            {
                _fragments.Add(new GlyphFragment(points.ToList(), TextureSize, RasterizeParams));
            }
        }

        /// <summary>
        /// Strokes in drawing order; Figures counts them and every fragNum argument indexes into
        /// this list.
        /// </summary>
        List<GlyphFragment> _fragments = new List<GlyphFragment>();

        /// <summary>
        /// Количество штрихов
        /// </summary>
        public int Figures { get { return _fragments.Count; } }
        /// <summary>
        /// Размер в пикселях области, к которой привязаны координаты
        /// </summary>
        public float TextureSize { get; private set; }
        /// <summary>
        /// Расстояние между точками при автоматическом дорисовывании отрезков
        /// </summary>
        public float Step = 1f;
        public RasterizeParameters RasterizeParams { get; private set; }

        /// <summary>
        /// Была ли выполнена растеризация
        /// </summary>
        public bool Rasterized { get; private set; }

        GlyphDrawingMode _mode = GlyphDrawingMode.Manual;
        /// <summary>
        /// Режим дорисовывания углей между отрисованными точками
        /// </summary>
        public GlyphDrawingMode DrawingMode
        {
            get { return _mode; }
            // Changes are ignored once any stroke exists, so all strokes of a glyph are rendered
            // in the same mode.
            set { if (!_fragments.Any()) _mode = value; }
        }

        public void AddPoint(Vector2 point)
        {
            // The first point, and the first one after AddFigure, starts a stroke.
            if (!_fragments.Any() || _newFigure)
            {
                _fragments.Add(new GlyphFragment());
                _newFigure = false;
            }
            // Step is read on each call, so changing it only affects the spacing of later points.
            _fragments.Last().AddPoint(point, Step);
            Rasterized = false;
        }

        bool _newFigure;

        /// <summary>
        /// Создать штрих
        /// </summary>
        public void AddFigure()
        {
            // The stroke is created by its first point, so an empty stroke is never counted or rasterized.
            _newFigure = true;
        }

        public void Clear()
        {
            _fragments.Clear();
            Rasterized = false;
        }

        /// <summary>
        /// Only clears the flag; the grids stay, but the next Rasterize redraws them even with
        /// unchanged parameters.
        /// </summary>
        public void ClearRasterData()
        {
            Rasterized = false;
        }

        /// <summary>
        /// Yields the stroke's stored points with each coordinate divided by mod; fragNum must be
        /// below Figures.
        /// </summary>
        public IEnumerable<Vector2> GetPoints(float mod, int fragNum)
        {
            return _fragments[fragNum].GetPoints(mod);
        }

        /// <summary>
        /// Растеризовать глиф в массив вещественных чисел от 0 до 1
        /// </summary>
        /// <returns></returns>
        public void Rasterize()
        {
            Rasterize(RasterizeParams, TextureSize);
        }
        /// <summary>
        /// Stores the given parameters as the glyph's own, so later calls to the parameterless
        /// overload and to Compare reuse them.
        /// </summary>
        public void Rasterize(RasterizeParameters rastParm, float textureSize)
        {
            // RasterizeParameters doesn't override Equals, so this early return only happens when
            // the very same instance is passed again with the same texture size.
            if (Rasterized && rastParm.Equals(RasterizeParams) && TextureSize == textureSize)
                return;

            RasterizeParams = rastParm;
            TextureSize = textureSize;

            foreach (var frag in _fragments)
            {
                // Null fragment parameters draw each stroke where it was drawn, without moving or
                // scaling it.
                frag.Rasterize(RasterizeParams, null, TextureSize, DrawingMode);
            }
            Rasterized = true;
        }

        /// <summary>
        /// Redraws one stroke aligned to fragParm, another stroke's center and size, and returns
        /// that fragment itself, so the caller reads its freshly drawn grid.
        /// </summary>
        public GlyphFragment RasterizeFragment(int fragNum, RasterizeParameters rastParm, float textureSize, GlyphFragmentParameters fragParm)
        {
            _fragments[fragNum].Rasterize(rastParm, fragParm, textureSize, DrawingMode);
            // The stroke's grid no longer matches the glyph's own parameters, so a later Rasterize
            // has to redraw everything.
            Rasterized = false;

            return _fragments[fragNum];
        }

        /// <summary>
        /// Сравнить, насколько данный глиф схож со входным
        /// </summary>
        /// <param name="glyph"></param>
        /// <returns>Значение от 0 до 1, где 1 - идентичные глифы</returns>
        public float Compare(Glyph glyph)
        {
            // Glyphs with different stroke counts score 0 without any drawing.
            if (_fragments.Count != glyph._fragments.Count)
                return 0;

            var f = _fragments.Count;

            // scores[i][j] is how much of this glyph's stroke i is covered by the other glyph's
            // stroke j after j is moved and scaled onto i's center and size and drawn with this
            // glyph's parameters.
            float[][] scores = new float[f][];
            var redrawn = new GlyphFragment[f];

            for (int i = 0; i < f; i++)
            {
                var frag = _fragments[i];
                scores[i] = new float[f];
                for (int j = 0; j < f; j++)
                {
                    // Each call redraws the other glyph's stroke j, so its score must be taken at
                    // once, before the next i redraws it against a different stroke.
                    redrawn[j] = glyph.RasterizeFragment(j, RasterizeParams, TextureSize, frag.Params);
                    scores[i][j] = frag.Compare(redrawn[j]);
                }
            }


            // used[0] holds chosen strokes of this glyph and used[1] those of the other, so a
            // chosen stroke is skipped in later rounds.
            var used = new List<int>[] { new List<int>(), new List<int>() };
            float result = 0;
            // Each of the f rounds takes the highest remaining score among unpaired strokes. For
            // scores [[0.9, 0.2], [0.3, 0.6]] the first round picks 0.9 at (0, 0), the second 0.6
            // at (1, 1), and the result is 1.5 / 2 = 0.75.
            for (int i = 0; i < f; i++)
            {
                float maximum = 0;
                int maxI = 0;
                int maxJ = 0;
                for (int j = 0; j < f; j++)
                {
                    //если текущий первый отрезок уже использован, то пропускаем его
                    if (used[0].Contains(j)) continue;

                    for (int k = 0; k < f; k++)
                    {
                        //если текущий второй отрезок уже использован, то пропускаем его
                        if (used[1].Contains(k)) continue;

                        // The comparison is strict, so a round where no free pair scores above 0
                        // adds 0 to the result.
                        if (scores[j][k] > maximum)
                        {
                            maximum = scores[j][k];
                            maxI = j;
                            maxJ = k;
                        }
                    }
                }

                used[0].Add(maxI);
                used[1].Add(maxJ);
                result += maximum;

            }

            // Averaging over the stroke count keeps the result in the same 0 to 1 range as each
            // pair score.
            return result / f;
        }
    }


    //данный класс предназначен для хранения параметров растеризации
    public class RasterizeParameters
    {
        /// <summary>
        /// Width and height of each stroke's square grid, in cells.
        /// </summary>
        public int PixelSize;
        /// <summary>
        /// Dot diameter in grid cells; cells within a quarter of it from a dot's center get full
        /// ink, and Auto mode spaces dots a quarter of it apart.
        /// </summary>
        public float Thick;
    }

    public class GlyphFragmentParameters
    {
        /// <summary>
        /// Mean of the stroke's points, in texture coordinates.
        /// </summary>
        public Vector2 Center;
        /// <summary>
        /// Width and height of the points' bounding box, in texture coordinates.
        /// </summary>
        public Vector2 Size;
    }

    /// <summary>
    /// Штрих
    /// </summary>
    public class GlyphFragment
    {
        /// <summary>
        /// создание фрагмента из готовых точек
        /// </summary>
        /// <param name="points"></param>
        public GlyphFragment(List<Vector2> points, float textureSize, RasterizeParameters rast)
        {
            _points = points;
            // Params is computed here, and CalcParams needs at least one point.
            CalcParams();
        }
        /// <summary>
        /// стандартный конструктор
        /// </summary>
        public GlyphFragment()
        {

        }

        List<Vector2> _points = new List<Vector2>();


        /// <summary>
        /// Mirrors PixelSize from the last Rasterize and bounds both FillPixel and Compare.
        /// </summary>
        int _size;
        float[,] _rasterArray;
        /// <summary>
        /// The last point actually stored, not the last one passed in, so distance left over below
        /// step carries into the next AddPoint.
        /// </summary>
        Vector2 _lastPoint;
        public GlyphFragmentParameters Params { get; private set; }

        /// <summary>
        /// Добавить новую точку в штрих
        /// </summary>
        /// <param name="point"></param>
        public void AddPoint(Vector2 point, float step)
        {
            // The first point is stored as is, whatever step is.
            if (_points.Count == 0)
            {
                //если это первая точка штриха, то просто добавляем
                _points.Add(point);
                _lastPoint = point;
            }
            else
            {
                //иначе мы рисуем точки между предыдущей добавленной точкой и текущей
                while (Vector2.Distance(_lastPoint, point) >= step)
                {
                    // Each pass stores a point exactly step toward the new one. With step 1, last
                    // stored (0, 0) and new (2.5, 0), it stores (1, 0) and (2, 0); the remaining
                    // 0.5 isn't stored and the next call measures from (2, 0).
                    var normal = (point - _lastPoint).normalized;
                    var newPoint = _lastPoint + normal * step;
                    _points.Add(newPoint);
                    _lastPoint = newPoint;
                }
            }
        }

        /// <summary>
        /// Очистить последний штрих
        /// </summary>
        public void Clear()
        {
            _points.Clear();
        }

        /// <summary>
        /// Rasterize passes texture units per cell as mod, which turns texture coordinates into
        /// grid coordinates.
        /// </summary>
        public IEnumerable<Vector2> GetPoints(float mod)
        {
            foreach (var _point in _points)
            {
                yield return _point / mod;
            }
        }

        /// <summary>
        /// Shifts every point by offset, then scales it uniformly about the shifted mean, so the
        /// stroke's mean lands on Params.Center + offset and its spread grows by scale; Params must
        /// be set.
        /// </summary>
        public IEnumerable<Vector2> GetPoints(float mod, Vector2 offset, float scale)
        {
            var center = Params.Center + offset;

            foreach (var _point in _points)
            {
                var ptr = _point;
                ptr += offset;
                ptr = (ptr - center) * scale + center;
                yield return ptr / mod;
            }
        }

        /// <summary>
        /// Same as the uniform overload, but x and y are scaled separately by scales.
        /// </summary>
        public IEnumerable<Vector2> GetPoints(float mod, Vector2 offset, Vector2 scales)
        {
            var center = Params.Center + offset;

            foreach (var _point in _points)
            {
                var ptr = _point;
                ptr += offset;
                ptr -= center;
                ptr.Scale(scales);
                ptr += center;
                yield return ptr / mod;
            }
        }

        /// <summary>
        /// Сравнить с другим штрихом
        /// </summary>
        /// <param name="frag"></param>
        /// <returns></returns>
        public float Compare(GlyphFragment frag)
        {
            // Grids of different total size can't be matched cell by cell, so the score is 0.
            if (_rasterArray.Length != frag._rasterArray.Length)
                return 0;

            // s sums this grid times the other cell by cell and m sums this grid alone, so s / m
            // is the share of this stroke's ink the other covers; with cells at most 1 it lies in
            // 0 to 1. This [1, 1] against other [1, 0] gives 1 / 2 = 0.5, while swapping them
            // gives 1 / 1 = 1.
            float s = 0;
            float m = 0;
            for (int i = 0; i < _size; i++)
                for (int j = 0; j < _size; j++)
                {
                    s += _rasterArray[i, j] * frag._rasterArray[i, j];
                    m += _rasterArray[i, j];
                }
            return s / m;
        }

        public void Rasterize(RasterizeParameters rastParms, GlyphFragmentParameters otherFrag, float textureSize, GlyphDrawingMode mode)
        {
            // Params is recomputed first, since points may have been added since it was last
            // computed.
            CalcParams();

            _size = rastParms.PixelSize;
            // A new zeroed grid each time, so nothing from a previous drawing remains.
            _rasterArray = new float[rastParms.PixelSize, rastParms.PixelSize];

            // Example: textureSize 256 and PixelSize 32 give 8 texture units per cell, so point
            // (64, 128) lands on grid cell (8, 16).
            var tSz = textureSize / rastParms.PixelSize;

            var points = GetPoints(tSz);

            if (otherFrag != null)
            {
                //для того, чтобы два фрагмента смогли приблизиться, необходимо совместить их центры и масштабировать
                //первый шаг - совмещение центров фрагментов
                var nCenter = otherFrag.Center - Params.Center;

                //второй шаг - масштабирование
                var nSize = new Vector2(otherFrag.Size.x / Params.Size.x, otherFrag.Size.y / Params.Size.y);

                //третий шаг - найти более длинную сторону коробки и сделать масштабирование по ней
                var scale = 1f;
                // The scale follows the other stroke's longer side: other size (40, 10) against
                // own size (20, 20) gives 40 / 20 = 2 on both axes.
                if (otherFrag.Size.x > otherFrag.Size.y)
                    scale = otherFrag.Size.x / Params.Size.x;
                else
                    scale = otherFrag.Size.y / Params.Size.y;

                // The offset moves this stroke's mean onto the other stroke's mean, and scaling
                // then happens about that point.
                points = GetPoints(tSz, nCenter, scale);
            }

            // Manual stamps one dot per stored point, so how solid a stroke looks depends on how
            // closely its points lie.
            if (mode == GlyphDrawingMode.Manual)
            {
                foreach (var point in points)
                {
                    DrawDot(point, rastParms.Thick);
                }
            }
            else
            {
                // Auto joins each point to the next with DrawLine; needPoint only marks whether a
                // first point has been seen, and preStep carries each segment's overshoot so dots
                // stay thick / 4 apart across joins.
                var needPoint = 0;
                float preStep = 0;

                Vector2 p1 = Vector2.zero, p2 = Vector2.zero;

                foreach (var point in points)
                {
                    switch (needPoint)
                    {
                        case 0:
                            p1 = point;
                            needPoint++;
                            break;
                        case 1:
                            p2 = point;
                            preStep = DrawLine(p1, p2, rastParms.Thick, preStep);
                            p1 = p2;
                            break;
                    }
                }
            }



        }

        /// <summary>
        /// Stamps dots from preStep along the segment every thick / 4 and returns how far the last
        /// step overshot the end, where the next segment starts. With dist 5, thick 4 and preStep
        /// 0.5, dots fall at 0.5 to 4.5 and 0.5 is returned.
        /// </summary>
        float DrawLine(Vector2 start, Vector2 end, float thick, float preStep = 0)
        {
            var dist = Vector2.Distance(start, end);
            var step = preStep;

            var normal = (end - start).normalized;

            for (; step < dist; step += thick / 4)
            {
                DrawDot(start + normal * step, thick);
            }

            return step - dist;
        }

        /// <summary>
        /// Scans the cells of the dot's bounding square and measures from each cell's center (i +
        /// 0.5, j + 0.5). With thick 4, cells within 1 get 1, a cell 1.5 away gets 1 - 0.5 / 1 =
        /// 0.5, and cells beyond 2 are left alone.
        /// </summary>
        void DrawDot(Vector2 point, float thick)
        {
            var minX = (int)System.Math.Floor(point.x - thick / 2);
            var maxX = (int)System.Math.Ceiling(point.x + thick / 2);
            var minY = (int)System.Math.Floor(point.y - thick / 2);
            var maxY = (int)System.Math.Ceiling(point.y + thick / 2);

            for (int i = minX; i < maxX; i++)
                for (int j = minY; j < maxY; j++)
                {
                    var pixPos = new Vector2(i + 0.5f, j + 0.5f);
                    var dist = Vector2.Distance(point, pixPos);

                    if (dist <= thick / 4)
                    {
                        FillPixel(i, j, 1);
                    }
                    else if (dist <= thick / 2)
                    {
                        FillPixel(i, j, 1 - (dist - thick / 4) / (thick / 4));
                    }
                }
        }

        /// <summary>
        /// Keeping the maximum means overlapping dots never push a cell above 1; cells outside the
        /// grid are dropped.
        /// </summary>
        void FillPixel(int x, int y, float color)
        {
            if (x >= 0 && x < _size && y >= 0 && y < _size)
            {
                _rasterArray[x, y] = System.Math.Max(_rasterArray[x, y], color);
            }
        }

        /// <summary>
        /// Center is the mean of the points, not the middle of the bounding box, while Size is the
        /// bounding box. At least one point is needed, since First throws on an empty list.
        /// </summary>
        void CalcParams()
        {
            var center = Vector2.zero;

            foreach (var _point in _points)
            {
                center += _point;
            }

            center /= _points.Count;

            var tmp = _points.First();
            var maxX = tmp.x;
            var minX = tmp.x;
            var maxY = tmp.y;
            var minY = tmp.y;

            foreach (var point in _points)
            {
                if (point.x > maxX) maxX = point.x;
                if (point.x < minX) minX = point.x;
                if (point.y > maxY) maxY = point.y;
                if (point.y < minY) minY = point.y;
            }

            var sz = new Vector2(maxX - minX, maxY - minY);

            Params = new GlyphFragmentParameters
            {
                Center = center,
                Size = sz
            };
        }
    }
}
