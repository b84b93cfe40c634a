/*
 * Merges remuneration codes and descriptions from several company databases into one list with no
 * repeated codes. One engine, opened for the first company, queries each company's database by
 * placing its DBName in the SQL template, and reports progress after each company.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAROTRO.HumanResources.SS2020.Entities;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public partial class EngineV10 : EngineBase
    {
        public override List<ParCodigoDescricao> GetRemuneracoes(List<Company> companies, bool ApenasAssociadasAusencias, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            var strSQL = "SELECT DISTINCT R.Remuneracao, R.Descricao FROM {0}..Remuneracoes R";

            if (ApenasAssociadasAusencias)
            {
                // Keeps only codes that some absence type uses as its payment remuneration.
                strSQL += " INNER JOIN {0}..TiposAusencia A ON R.Remuneracao = A.RemPagamento";
            }

            strSQL += " ORDER BY R.Remuneracao";

            var codEmpresa = companies.FirstOrDefault().Codigo;
            ErpBS100.ErpBS motor = MotorLE(codEmpresa);
            List<ParCodigoDescricao> remuneracoes = new List<ParCodigoDescricao>();

            int contador = 0;

            foreach (var emp in companies)
            {
                StdBE100.StdBELista rsRemuneracoes = motor.Consulta(string.Format(strSQL, emp.DBName));

                while (!rsRemuneracoes.NoFim())
                {
                    ParCodigoDescricao remuneracao = new ParCodigoDescricao { Codigo = Convert.ToString(rsRemuneracoes.Valor(0)), Descricao = Convert.ToString(rsRemuneracoes.Valor(1)) };

                    // The first description seen for a code wins, and later companies' rows with
                    // that code are skipped.
                    if (!remuneracoes.Any(l => l.Codigo == remuneracao.Codigo))
                    {
                        remuneracoes.Add(remuneracao);
                    }

                    rsRemuneracoes.Seguinte();
                }

                contador++;
                // Share of companies done, truncated: after 2 of 3, 200.0/3 gives 66.
                progress(this, new ProgressChangedEventArgs((int)((contador * 100.0) / companies.Count), emp));
                // Checked only after a company is read and reported, so a cancel stops before the
                // next company.
                if (cancelArgs.Cancel) break;
            }

            return remuneracoes;
        }
    }
}
