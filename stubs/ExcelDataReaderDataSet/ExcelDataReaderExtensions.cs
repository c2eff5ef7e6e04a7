// Stand-in del pacchetto ExcelDataReader.DataSet (non servito dal registro NuGet):
// solo l'estensione AsDataSet() chiamata da 011_ImportDll, che copia ogni foglio
// letto da IExcelDataReader in una DataTable (colonne Column0.., nessuna riga d'intestazione).
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        public static DataSet AsDataSet(this IExcelDataReader cReader)
        {
            DataSet cDataSet = new DataSet();
            do
            {
                DataTable cTable = new DataTable(cReader.Name);
                for (int i = 0; i < cReader.FieldCount; i++)
                    cTable.Columns.Add("Column" + i, typeof(object));

                while (cReader.Read())
                {
                    object[] arValori = new object[cReader.FieldCount];
                    cReader.GetValues(arValori);
                    cTable.Rows.Add(arValori);
                }
                cDataSet.Tables.Add(cTable);
            } while (cReader.NextResult());

            return cDataSet;
        }
    }
}
