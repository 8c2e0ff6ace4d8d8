/*
 * A dense matrix of doubles, stored as jagged rows, that is used here to solve small linear
 * systems such as the 3×3 normal equations of the plane regression. The caller fills cells with
 * Set, inverts the matrix in place with InverseTP (closed form for 3×3) or Inverse (Gauss-Jordan
 * for any square size), and then multiplies by a right-hand column with Mul. Both inversions
 * return false and leave the elements untouched when the matrix is not square or is judged
 * singular. The caller must therefore check the result before calling Mul.
 */
using System;

namespace Calsaria.Support.Maths
{
    class CMatrix
    {
        /// <summary>
        /// There are _row rows of _col cells each, and every cell starts at 0.0 when the arrays are
        /// allocated.
        /// </summary>
        private double[][] elem;  // Feld der Matrixelemente
        private int _row;         // Zeilenzahl
        private int _col;         // Spaltenzahl


        //zugriffsfunktion auf die attribute
        private int row() { return _row; }  // Anzahl Zeilen
        private int col() { return _col; }  // Anzahl Spalten


        // Matrix konstruieren
        public CMatrix(int row, int col)
        {
            _row = row;
            _col = col;

            elem = new double[row][];

            for (int i = 0; i < row; ++i)
            {
                elem[i] = new double[col];
            }
        }

        /// <summary>
        /// Indices are zero-based and only the arrays themselves check them, so an index out of
        /// range throws IndexOutOfRangeException.
        /// </summary>
        public double Get(int row, int col)
        {
            return elem[row][col];
        }

        public void Set(int row, int col, double val)
        {
            elem[row][col] = val;
        }


        /// <summary>
        /// Copies one row into a new 1 × _col matrix, which keeps no link to the source.
        /// </summary>
        private CMatrix GetRow(int row)
        {
            CMatrix ptr = new CMatrix(1, _col);

            for (int j = 0; j < _col; ++j)
                ptr.Set(0, j, elem[row][j]);

            return ptr;
        }

        private CMatrix GetColumn(int col)
        {
            CMatrix ptr = new CMatrix(1, _row);

            for (int i = 0; i < _col; ++i)
                ptr.Set(0, i, elem[i][col]);

            return ptr;
        }

        private CMatrix Transpose()
        {
            CMatrix A = new CMatrix(_col, _row);
            // Matrix transponieren
            for (int i = 0; i < _row; ++i)
            {
                for (int j = 0; j < _col; ++j)
                {
                    A.Set(i, j, elem[j][i]);
                }
            }
            return A;
        }
        private CMatrix Add(CMatrix A)
        {
            var erg = new CMatrix(_col, _row);
            //matrix addieren
            for (int i = 0; i < _row; ++i)
            {
                for (int j = 0; j < _col; ++j)
                {
                    erg.Set(i, j, Get(i, j) + A.Get(i, j));
                }
            }
            return erg;
        }

        /// <summary>
        /// Gauss-Jordan elimination on an augmented matrix [M | I] of _row × 2·_col cells. Each
        /// step takes the largest remaining absolute value in column l as the pivot, swaps that row
        /// up, divides the pivot row by the pivot and clears column l in every other row. The right
        /// half then holds the inverse. Example: diag(2, 4) has its rows divided by 2 and 4, which
        /// leaves diag(0.5, 0.25) on the right.
        /// </summary>
        public bool Inverse()
        {
            int j, k;
            int i = -1;
            bool d = false;
            double h, maxeintrag;

            // This flag is never cleared, so row exchange with partial pivoting is done at every
            // step.
            bool ReihenTausch = true;



            int intNorder = _row; // Number of rows and columns

            if (_row != _col) return false;

            // The left half receives the original elements and the right half the identity matrix.
            CMatrix A = new CMatrix(_row, 2 * _col);

            // Einlesen der Matrix und dazugehöriger Einheitsmatrix
            for (j = 0; j < _col; ++j)
            {
                for (k = 0; k < _row; ++k)
                {
                    A.Set(j, k, elem[j][k]);
                }
            }


            for (j = 0; j < intNorder; ++j)
            {
                for (k = 0; k < intNorder; ++k)
                {
                    A.Set(j, intNorder + k, 0.0);
                    if (j == k)
                        A.Set(j, intNorder + k, 1);
                }
            }
            // Gauß-Algorithmus
            int l = 0;
            do
            {
                maxeintrag = Math.Abs(A.Get(l, l));
                if (ReihenTausch)
                {
                    i = l;
                    for (j = l + 1; j < intNorder; ++j)
                    {
                        if (Math.Abs(A.Get(j, l)) > maxeintrag)
                        {
                            maxeintrag = Math.Abs(A.Get(j, l));
                            i = j;
                        }
                    }
                }

                // The pivot limit is absolute, not relative to the matrix size. Any pivot below
                // 0.01 stops the elimination, so diag(0.005, 1) returns false even though it has
                // an inverse.
                d = (maxeintrag < 0.01);

                if (d)
                {
                    break;
                }
                // Columns left of l are already zero in both rows, so the swap can start at column
                // l.
                if ((ReihenTausch) && (i != l))
                    for (k = l; k < 2 * intNorder; ++k)
                    {
                        h = A.Get(l, k);
                        A.Set(l, k, A.Get(i, k));
                        A.Set(i, k, h);
                    }

                h = A.Get(l, l);
                for (k = l; k < 2 * intNorder; ++k)
                {
                    A.Set(l, k, A.Get(l, k) / h);

                }
                // Eliminates column l from every row except the pivot row, both above and below
                // it, which is what makes the left half the identity.
                for (j = 0; j < intNorder; ++j)
                {
                    if (j != l)
                    {
                        h = -A.Get(j, l);
                        for (k = l; k < 2 * intNorder; ++k)
                        {
                            var val = A.Get(j, k);
                            val += h * A.Get(l, k);
                            A.Set(j, k, val);
                        }
                    }
                }

                l++;
            }
            while (l < intNorder);

            // When a pivot is too small, elem is never written, so the caller keeps the original
            // matrix.
            if (d) return false;

            // Lösungsvektor nach A kopieren
            for (j = 0; j < intNorder; ++j)
            {
                for (k = 0; k < intNorder; ++k)
                {
                    elem[j][k] = A.Get(j, intNorder + k);
                }
            }
            return true;
        }

        /// <summary>
        /// Inverts a 3×3 matrix in place as the adjugate divided by the determinant. Any other size
        /// yields false, because GetDeterminante returns 0 and the size test fails. Only a
        /// determinant of exactly zero counts as singular, unlike the 0.01 pivot limit in Inverse.
        /// Example: diag(2, 1, 4) has determinant 8 and B[0][0] = 1·4 = 4, which gives 0.5.
        /// </summary>
        public bool InverseTP()
        {
            int intNorder = 3;
            if (_row != _col) return false;

            bool ret = false;

            double l_dDeterminante = GetDeterminante();

            if (_col == intNorder && l_dDeterminante != 0)
            {
                // Initialisierung der Hilfsmatrix
                var B = new double[intNorder][];
                // Each B[i][j] is the signed cofactor of elem[j][i], so B is the transposed
                // cofactor matrix.
                for (int i = 0; i < intNorder; i++)
                    B[i] = new double[intNorder];

                // Zuweisung der neuen Matrixwere an die Hilfsmatrix
                B[0][0] = elem[1][1] * elem[2][2] - elem[2][1] * elem[1][2];
                B[0][1] = elem[2][1] * elem[0][2] - elem[0][1] * elem[2][2];
                B[0][2] = elem[0][1] * elem[1][2] - elem[1][1] * elem[0][2];

                B[1][0] = elem[2][0] * elem[1][2] - elem[1][0] * elem[2][2];
                B[1][1] = elem[0][0] * elem[2][2] - elem[2][0] * elem[0][2];
                B[1][2] = elem[0][2] * elem[1][0] - elem[0][0] * elem[1][2];

                B[2][0] = elem[1][0] * elem[2][1] - elem[2][0] * elem[1][1];
                B[2][1] = elem[2][0] * elem[0][1] - elem[0][0] * elem[2][1];
                B[2][2] = elem[0][0] * elem[1][1] - elem[1][0] * elem[0][1];

                // Berechnen der Inversen
                for (int i = 0; i < intNorder; ++i)
                {
                    for (int j = 0; j < intNorder; ++j)
                    {
                        elem[i][j] = B[i][j] / l_dDeterminante;
                    }
                }

                ret = true;

            }
            return ret;
        }

        /// <summary>
        /// Uses the rule of Sarrus for 3×3 matrices and returns 0.0 for every other size, which
        /// InverseTP then treats as singular.
        /// </summary>
        private double GetDeterminante()
        {
            // Determinante berechnen
            double ret = 0.0;

            if (_col == 3)
            {
                double val = elem[0][0] * elem[1][1] * elem[2][2];
                val += elem[1][0] * elem[2][1] * elem[0][2];
                val += elem[2][0] * elem[0][1] * elem[1][2];
                val -= elem[1][0] * elem[0][1] * elem[2][2];
                val -= elem[0][0] * elem[2][1] * elem[1][2];
                val -= elem[2][0] * elem[1][1] * elem[0][2];
                ret = val;
            }
            return ret;
        }

        /// <summary>
        /// The result has _row × A.col cells, all zeroed first, and a mismatch between _col and A's
        /// row count returns that zero matrix. Otherwise only column 0 of rows 0 to 2 is computed,
        /// from the first three columns of this matrix and the first three rows of A. This fits the
        /// 3×3 times 3×1 product used by the regression.
        /// </summary>
        public CMatrix Mul(CMatrix A)
        {
            double erg = 0.0;
            CMatrix res = new CMatrix(_row, A.col());

            for (int i = 0; i < _row; ++i)
            {
                for (int j = 0; j < A.col(); ++j)
                {
                    res.Set(i, j, 0);
                }
            }

            if (_col != A.row()) return res;

            erg = elem[0][0] * A.Get(0, 0) + elem[0][1] * A.Get(1, 0) + elem[0][2] * A.Get(2, 0);
            res.Set(0, 0, erg);


            erg = 0.0;
            erg = elem[1][0] * A.Get(0, 0) + elem[1][1] * A.Get(1, 0) + elem[1][2] * A.Get(2, 0);
            res.Set(1, 0, erg);

            erg = 0.0;
            erg = elem[2][0] * A.Get(0, 0) + elem[2][1] * A.Get(1, 0) + elem[2][2] * A.Get(2, 0);
            res.Set(2, 0, erg);

            return res;
        }

        private void Output()
        {
        }
    }

}
