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
                strSQL += " INNER JOIN {0}..TiposAusencia A ON R.Remuneracao = A.RemPagamento";
            }

            strSQL += " ORDER BY R.Remuneracao";

            var company = companies.FirstOrDefault().Codigo;
            ErpBS100.ErpBS objEmpresa = MotorLE(company);
            List<ParCodigoDescricao> remuneracoes = new List<ParCodigoDescricao>();

            int adicionados = 0;

            foreach (var emp in companies)
            {
                StdBE100.StdBELista rsHolidays = objEmpresa.Consulta(string.Format(strSQL, emp.DBName));

                while (!rsHolidays.NoFim())
                {
                    ParCodigoDescricao remuneracao = new ParCodigoDescricao { Codigo = Convert.ToString(rsHolidays.Valor(0)), Descricao = Convert.ToString(rsHolidays.Valor(1)) };

                    if (!remuneracoes.Any(l => l.Codigo == remuneracao.Codigo))
                    {
                        remuneracoes.Add(remuneracao);
                    }

                    rsHolidays.Seguinte();
                }

                adicionados++;
                progress(this, new ProgressChangedEventArgs((int)((adicionados * 100.0) / companies.Count), emp));
                if (cancelArgs.Cancel) break;
            }

            return remuneracoes;
        }
    }
}
