/*
 * Builds social-security declaration lines from payroll movements tied to chosen absence types,
 * writes adjusted values back to CadastroSegSocial records, and copies remuneration and absence
 * definitions from one company to others. GetLinhasSS runs one SQL batch per company and returns
 * LinhaSS objects carrying the matched record key (Chave), the employer rate and contribution, and
 * a fallback 'P' record key (ChaveZero). AtualizaSS takes those lines grouped by company and then
 * by employee, with one transaction per company. It may split a line across the previous month,
 * cap days at 30, recompute the employer rate and contribution, and move exempt value into a
 * separate prefixed record. ReplicaRemuneracao and ReplicaFalta load a definition and its child
 * lists from the source once, insert them into each target that lacks the definition in that
 * target's own transaction, and report failed targets together in an AggregateException.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ErpBS100;
using StdPlatBS100;
using StdBE100;
using Microsoft.VisualBasic;
using DRAROTRO.HumanResources.SS2020.Entities;
using RhpBE100;
using static StdBE100.StdBETipos;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public partial class EngineV10 : EngineBase
    {
        /// <summary>
        /// Companies are handled in list order and rows accumulate into one list; an empty company
        /// list returns an empty list. Progress is reported and cancellation checked only after a
        /// company's rows are fully read.
        /// </summary>
        public override List<LinhaSS> GetLinhasSS(List<Company> companies, int ano, int mes, IEnumerable<string> ausencias, bool PPAAcertoFPA, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            List<LinhaSS> linhasSS = new List<LinhaSS>();
            int contador = 0;

            foreach (Company company in companies)
            {
                ErpBS motor = MotorLE(company.Codigo);
                // Runs before the query, which reads CDU_ValorISSEP and CDU_ValorISSEPAF from the
                // movements.
                CheckCreateValorISSField(company.Codigo);

                // {1} and {2} are the processing year and month, {3} is the absence list joined as
                // a quoted SQL list with inner quotes doubled, and {4} is 1 or 0 from
                // PPAAcertoFPA. Natureza is '6' only when deferred calculation is off, the flag is
                // 0 and the reference month is before the processing month; otherwise it is 'P'.
                // The X subquery counts processed absence days per movement line, their earliest
                // day and the smallest Tempo; Perc defaults to 1.0 when no day is found. The WHILE
                // loop matches one #TMP row per pass, ordered by ROW. Each row takes the
                // CadastroSegSocial key with the most DiasTrabalho for the same map month,
                // reference month, employee, nature and value rounded to 2 places. Keys already in
                // #TMP are skipped, so no record is matched twice; an unmatched row keeps Chave 0.
                // The loop ends once an UPDATE finds no row for the next ROW. ChaveZero then picks
                // the unmatched 'P' record with the fewest days for the same employee and
                // reference month. '{1:0000}{2:00}' pads month 3 to 03.
                string sql = string.Format(@" SET NOCOUNT ON;
EXEC STD_DropTempTable '#TMP'
DECLARE @ROW INT; SET @ROW = 0;
SELECT 
M.Funcionario, F.Nome, NISS = F.NumBeneficiario, Valor = M.ValorSujeitoSegSocial, TaxaEmpresa = CAST(0 AS FLOAT), Dias = M.UnidadesLiquido, Chave =  0
, M.ValorSegSocialEntPatronal, ValorContribEmpresa = CAST(0 AS FLOAT), ChaveZero = 0, M.AnoReferencia , M.MesFiscalReferencia , M.NumProc, M.IdLinha
, ROW = ROW_NUMBER() OVER (PARTITION BY 0  ORDER BY M.Funcionario, M.NumProc, M.IdLinha)
, Natureza = CASE WHEN CalculoDiferidoActivo = 0 AND 0 = {4} AND (M.AnoReferencia * 100 + M.MesFiscalReferencia) < (M.Ano * 100 + M.MesFiscal) THEN '6' ELSE 'P' END
, PerDesf = CASE WHEN M.CalculoDiferidoActivo = 1 AND (YEAR(PD.DataInicio) * 100 + MONTH(PD.DataInicio)) < (M.Ano * 100 + M.MesFiscal) THEN 1 ELSE 0 END
, PerIni = PD.DataInicio, FaltaIni = X.Ini, Perc = ISNULL(X.Perc, 1.0)
, CDU_ValorISSEP = IsNull(CDU_ValorISSEP,0), CDU_ValorISSEPAF = IsNull(CDU_ValorISSEPAF,0)

INTO #TMP

FROM MovimentosFuncionarios M WITH(NOLOCK)
	INNER JOIN Funcionarios F WITH(NOLOCK) ON M.Funcionario = F.Codigo
    INNER JOIN TiposAusencia TA WITH(NOLOCK) ON M.CodMov IN (TA.RemPagamento, TA.RemAdiantamento) AND M.Ausencia = TA.Ausencia
    INNER JOIN PeriodoDetalhado PD WITH(NOLOCK) ON M.Periodo = PD.Periodo AND M.Ano = PD.Ano AND M.NumPeriodoProcessado = PD.NumPeriodo

LEFT JOIN (
    SELECT M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
        , Dias = COUNT(DISTINCT CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME))
        , Ini = MIN((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
        , Fim = MAX((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
        , Perc = MIN(CF.Tempo)
      FROM MovimentosFuncionarios M  WITH(NOLOCK) 
		   INNER JOIN TiposAusencia TA ON M.CodMov IN (TA.RemPagamento, TA.RemAdiantamento) AND M.Ausencia = TA.Ausencia
		   INNER JOIN TiposAusenciaFaltas TAF ON TAF.Ausencia = TA.Ausencia
           INNER JOIN PeriodoDetalhado PD ON M.Periodo = PD.Periodo AND PD.Ano = M.AnoReferencia AND PD.MesFiscal = M.MesFiscalReferencia
	       INNER JOIN CadastroFaltas CF ON CF.JaProcessado = 1 AND CF.Falta = TAF.Falta AND M.Funcionario = CF.Funcionario
                                        AND CF.NumProc = M.NumProc AND ((M.CalculoDiferidoActivo = 1 AND CF.DATA BETWEEN PD.DataInicio AND PD.DataFim) OR M.CalculoDiferidoActivo = 0)
										AND CF.DATA >= (CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME)) 
										AND CF.DATA < DATEADD(DAY, 1, (CAST(FLOOR(CAST(M.DataFinal AS FLOAT)) AS DATETIME)))
										AND (DAY(CF.DATA) < 31 OR CF.ValorDescontado > 0)

     WHERE M.Origem IN (7,11,21) AND TA.Ausencia IN ('{3}')
	GROUP BY M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
	) X ON M.NumProc = X.NumProc AND M.IdLinha = X.IdLinha AND M.Funcionario = X.Funcionario AND M.CodMov = X.CodMov

WHERE M.Ano = {1} AND M.MesFiscal = {2} AND TA.Ausencia IN ('{3}')
--
WHILE (@@ROWCOUNT > 0)
BEGIN
	SET @ROW = @ROW + 1
	UPDATE T 
    SET T.Chave = ISNULL((SELECT TOP 1 C.CHAVE FROM CadastroSegSocial C WHERE C.MesMapa = '{1:0000}{2:00}' AND C.DataRemuneracao = CAST(T.AnoReferencia * 100 + T.MesFiscalReferencia as nvarchar(6)) AND C.Funcionario = T.Funcionario AND ROUND(C.ValorRem,2) = ROUND(T.Valor,2) AND C.Natureza = T.Natureza  AND C.Chave NOT IN (SELECT Chave FROM #TMP) ORDER BY C.DiasTrabalho DESC),0)
	FROM #TMP T
	WHERE T.ROW = @ROW
END

UPDATE T
SET T.ValorContribEmpresa = C.ValorContribEmpresa, T.TaxaEmpresa = ROUND(C.TaxaEmpresa,3)
FROM #TMP T
	INNER JOIN CadastroSegSocial C ON T.Chave = C.Chave

UPDATE T
SET	ChaveZero = ISNULL( 
    (SELECT TOP 1 C.CHAVE 
       FROM CadastroSegSocial C 
      WHERE C.MesMapa = '{1:0000}{2:00}' 
        AND C.Chave NOT IN (SELECT CHAVE FROM #TMP) 
        AND C.Natureza = 'P' 
        AND C.Funcionario = T.Funcionario 
        AND C.DataRemuneracao = CAST(T.AnoReferencia * 100 + T.MesFiscalReferencia as nvarchar(6))
    ORDER BY DiasTrabalho ASC
   ), 0)
FROM #TMP T
	  
SET NOCOUNT OFF;
SELECT * FROM #TMP", company.DBName, ano, mes, string.Join("','", ausencias.Select(a => (a ?? string.Empty).Replace("'", "''"))), (PPAAcertoFPA ? 1 : 0));
                // The command runs on the company's own connection from motor. The reader is read
                // to the end and closed before the next company.
                System.Data.Common.DbCommand cmd = motor.DSO.BDAPL.CreateCommand();
                cmd.CommandText = sql;
                System.Data.Common.DbDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    // Amounts are rounded to 2 places and the rate to 3, matching the rounding
                    // used in the SQL match. DataRem is the reference month as yyyyMM.
                    // DiasPeriodoAnterior starts at 0 and is set only by the deferred-period
                    // branch below.
                    LinhaSS linha = new LinhaSS
                    {
                        Empresa = company.Codigo,
                        Funcionario = Convert.ToString(reader["Funcionario"]),
                        Nome = Convert.ToString(reader["Nome"]),
                        NISS = Convert.ToString(reader["NISS"]),
                        Valor = Math.Round(Convert.ToDouble(reader["Valor"]), 2),
                        Taxa = Math.Round(Convert.ToDouble(reader["TaxaEmpresa"]), 3),
                        ContrEP = Math.Round(Convert.ToDouble(reader["ValorContribEmpresa"]), 2),
                        ValorIsEP = Math.Round(Convert.ToDouble(reader["CDU_ValorISSEP"]), 2),
                        ValorIsEPAF = Math.Round(Convert.ToDouble(reader["CDU_ValorISSEPAF"]), 2),
                        Dias = Convert.ToDouble(reader["Dias"]),
                        Chave = Convert.ToInt32(reader["Chave"]),
                        ContrEPNovo = Convert.ToDouble(reader["ValorSegSocialEntPatronal"]),
                        DataRem = new DateTime(Convert.ToInt32(reader["AnoReferencia"]), Convert.ToInt32(reader["MesFiscalReferencia"]), 1).ToString("yyyyMM"),
                        ChaveZero = Convert.ToInt32(reader["ChaveZero"]),
                        DiasPeriodoAnterior = 0,
                        Selected = true
                    };

                    // PerDesf marks lines whose detailed period starts before the processing
                    // month, so some of their days may belong to the month before the reference
                    // month.
                    if (Convert.ToInt32(reader["PerDesf"]) == 1)
                    {
                        DateTime Per = new DateTime(Convert.ToInt32(reader["AnoReferencia"]), Convert.ToInt32(reader["MesFiscalReferencia"]), 1);
                        DateTime PerIni = Convert.ToDateTime(reader["PerIni"]);
                        // With no absence days found, FaltaIni falls back to the period start
                        // date.
                        DateTime FaltaIni = DBNull.Value.Equals(reader["FaltaIni"]) || string.IsNullOrWhiteSpace(Convert.ToString(reader["FaltaIni"])) ? PerIni : Convert.ToDateTime(reader["FaltaIni"]);

                        if (FaltaIni < Per)
                        {
                            // Counts whole days from the first absence day up to the first of the
                            // reference month. An absence starting on the 27th of a 30-day
                            // previous month gives 4.
                            double Dias = (Per - FaltaIni).TotalDays;
                            double Perc = Math.Round(Convert.ToDouble(reader["Perc"]), 4);

                            if (Perc != 1)
                            {
                                // Partial-time days are scaled by Perc and rounded up to the next
                                // half day. For example, 4 days at 0.3 give 1.2, doubled to 2.4,
                                // ceiling 3, halved to 1.5.
                                Dias = (Math.Round(Math.Ceiling(Math.Round(Dias * Perc, 3) * 2), MidpointRounding.AwayFromZero)) / 2;
                                if (linha.Dias < Dias)
                                    Dias = linha.Dias;
                            }
                            // The previous-month share never exceeds the line's total days.
                            linha.DiasPeriodoAnterior = Math.Min(Dias, linha.Dias);
                        }
                    }

                    linhasSS.Add(linha);
                }

                reader.Close();

                contador++;
                // Integer percent of companies done, passing the company as state; 1 of 3 gives
                // 33.
                progress.Invoke(this, new ProgressChangedEventArgs((int)((contador * 100) / (double)companies.Count), company));

                if (cancelArgs.Cancel)
                {
                    // Throwing here discards every line already collected, including those from
                    // finished companies.
                    throw new OperationCanceledException();
                }
            }
            return linhasSS;
        }
        /// <summary>
        /// designacao is the name prefix for the origin and stays empty for any other origin. Each
        /// company gets one transaction. An exception rolls back only that company and is rethrown,
        /// so companies processed earlier stay committed.
        /// </summary>
        public override void AtualizaSS(UpdateSSParameters parameters, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            int contador = 0;
            int maximo = parameters.linhas.Count();
            string designacao = string.Empty;
            switch (parameters.origem)
            {
                case OrigemLinha.ApoioRetoma:
                    designacao = "®";
                    break;
                case OrigemLinha.ApoioFamilia:
                    designacao = "¶";
                    break;
            }

            // Grouping by company and then employee keeps all edits for one employee together,
            // which the 30-day totals and AgrupaMovimentosDri rely on.
            foreach (IGrouping<string, LinhaSS> linhasEmpresa in parameters.linhas.GroupBy(l => l.Empresa))
            {
                ErpBS motor = MotorLE(linhasEmpresa.Key);
                motor.IniciaTransaccao();

                try
                {
                    foreach (IGrouping<string, LinhaSS> linhasFunc in linhasEmpresa.GroupBy(l => l.Funcionario))
                    {
                        // Linhas is a separate list, so split-off lines can be added and counted
                        // in the day totals without changing the group being enumerated.
                        List<LinhaSS> Linhas = linhasFunc.ToList();

                        // Descending Chave puts lines with key 0 after the matched ones for the
                        // same employee.
                        foreach (LinhaSS linha in linhasFunc.OrderByDescending(r => r.Chave))
                        {
                            contador++;
                            // Progress is per original line. Lines split off below are not
                            // counted, so 100 is reached exactly at the last input line.
                            progress.Invoke(this, new ProgressChangedEventArgs((int)(contador * 100 / (double)maximo), linha));

                            //Só processa linhas com chave diferente de 0
                            if (linha.Chave > 0)
                            {
                                // The employer rate is the new contribution as a percentage of the
                                // value minus both exempt amounts, and is 0 when that base is 0.
                                // Example: 23.75 on 100 with no exemptions gives 23.75.
                                // ArredondaTaxa then gives 23.8; otherwise it stays 23.75.
                                double TaxaEmp = (linha.Valor - linha.ValorIsEP - linha.ValorIsEPAF) != 0 ? Math.Round((linha.ContrEPNovo / (linha.Valor - linha.ValorIsEP - linha.ValorIsEPAF)) * 100, 3) : 0;
                                if (parameters.ArredondaTaxa)
                                    TaxaEmp = Math.Round(TaxaEmp, 1, MidpointRounding.AwayFromZero);
                                else
                                    TaxaEmp = Math.Round(TaxaEmp, 2, MidpointRounding.AwayFromZero);

                                if (linha.DiasPeriodoAnterior > 0)
                                {
                                    // First day of the month before DataRem; AddMonths carries
                                    // month 01 back to month 12 of the previous year.
                                    DateTime DataUltDia = new DateTime(Int32.Parse(linha.DataRem.Substring(0, 4)), Int32.Parse(linha.DataRem.Substring(4, 2)), 1).AddMonths(-1);
                                    // When every day belongs to the previous month, the existing
                                    // record is only moved to that month and the line follows it.
                                    if (linha.Dias == linha.DiasPeriodoAnterior)
                                    {
                                        RhpBECadastroSegSocial SegSocAntigo = motor.RecursosHumanos.CadastroSegSocial.Edita(linha.Chave);
                                        SegSocAntigo.EstadoRegisto = EnumEstadoRegisto.erAlterado;
                                        SegSocAntigo.DataRemuneracao = DataUltDia.ToString("yyyyMM");
                                        linha.DataRem = DataUltDia.ToString("yyyyMM");
                                        linha.DiasPeriodoAnterior = 0;
                                        motor.RecursosHumanos.CadastroSegSocial.Actualiza(SegSocAntigo);
                                    }
                                    else
                                    {
                                        // The previous-month share of the value is proportional to
                                        // days. Example: 300 over 10 days with 4 previous gives
                                        // 120; the line keeps 180 and 6 days.
                                        double Valor = (linha.Valor / linha.Dias * linha.DiasPeriodoAnterior).Arredonda(2);
                                        linha.Valor = linha.Valor - Valor;
                                        linha.Dias = linha.Dias - linha.DiasPeriodoAnterior;
                                        LinhaSS novaLinha = linha.Clone();
                                        novaLinha.Dias = linha.DiasPeriodoAnterior;
                                        novaLinha.Valor = Valor;
                                        novaLinha.DataRem = DataUltDia.ToString("yyyyMM");
                                        // novaLinha joins Linhas only, so it counts toward the
                                        // 30-day total below but is not itself visited by this
                                        // loop.
                                        Linhas.Add(novaLinha);

                                        linha.DiasPeriodoAnterior = 0;
                                        // The current record is loaded and marked erInserido so
                                        // the save treats it as an insertion. It carries the
                                        // previous-month days, value, rate and recomputed
                                        // contributions, and its Chave after Actualiza is copied
                                        // to novaLinha.
                                        RhpBECadastroSegSocial SegSocOld = motor.RecursosHumanos.CadastroSegSocial.Edita(linha.Chave);
                                        SegSocOld.EstadoRegisto = EnumEstadoRegisto.erInserido;
                                        SegSocOld.DiasTrabalho = Convert.ToSingle(novaLinha.Dias);
                                        SegSocOld.DataRemuneracao = novaLinha.DataRem;
                                        SegSocOld.ValorRem = novaLinha.Valor;
                                        SegSocOld.TaxaEmpresa = TaxaEmp;
                                        SegSocOld.ValorContribEmpresa = SegSocOld.ValorRem * (SegSocOld.TaxaEmpresa / 100);
                                        SegSocOld.ValorContribFuncionario = SegSocOld.ValorRem * (SegSocOld.TaxaFuncionario / 100);
                                        SegSocOld.ValorSeguros = 0;
                                        motor.RecursosHumanos.CadastroSegSocial.Actualiza(SegSocOld);

                                        novaLinha.Chave = SegSocOld.Chave;

                                        // The original record is reloaded and reduced to the
                                        // current-month days and value with the same rate.
                                        SegSocOld = motor.RecursosHumanos.CadastroSegSocial.Edita(linha.Chave);
                                        SegSocOld.EstadoRegisto = EnumEstadoRegisto.erAlterado;
                                        SegSocOld.Chave = linha.Chave;
                                        SegSocOld.DiasTrabalho = Convert.ToSingle(linha.Dias);
                                        SegSocOld.ValorRem = linha.Valor;
                                        SegSocOld.TaxaEmpresa = TaxaEmp;
                                        SegSocOld.ValorContribEmpresa = SegSocOld.ValorRem * (SegSocOld.TaxaEmpresa / 100);
                                        SegSocOld.ValorContribFuncionario = (SegSocOld.TaxaFuncionario / 100) * SegSocOld.ValorRem;
                                        motor.RecursosHumanos.CadastroSegSocial.Actualiza(SegSocOld);
                                    }
                                }

                                if (parameters.Limite30 && linha.ChaveZero > 0 && linha.DataRem == string.Format("{0:0000}{1:00}", parameters.Ano, parameters.Mes))
                                {
                                    RhpBECadastroSegSocial SegSocZero = motor.RecursosHumanos.CadastroSegSocial.Edita(linha.ChaveZero);
                                    double TotDias = Linhas.Where(r => r != linha && r.DataRem == linha.DataRem).Sum(r => r.Dias - r.DiasPeriodoAnterior);
                                    if (SegSocZero.DiasTrabalho + TotDias + linha.Dias > 30)
                                        linha.Dias = 30 - (TotDias + SegSocZero.DiasTrabalho);
                                }

                                // Editado is set on every record saved from a matched line.
                                RhpBECadastroSegSocial SegSoc = motor.RecursosHumanos.CadastroSegSocial.Edita(linha.Chave);
                                SegSoc.DiasTrabalho = Convert.ToSingle(linha.Dias);
                                SegSoc.Editado = true;
                                SegSoc.Chave = linha.Chave;

                                // Atualização da contribuição da entidade patronal ( perfazer arredondamentos )
                                // novaContribEP = (valor - ValorNaoSujeitoIsencao) * (Taxa /100) arrendondado com 2 casas
                                linha.ContrEPNovo = Math.Round(((linha.Valor - (parameters.ArredondaTaxa ? linha.ValorISEPTotal : 0)) * (TaxaEmp / 100)), 2, MidpointRounding.AwayFromZero);
                                // ContrEPNovo is updated on the line too, so the caller sees the
                                // saved contribution.
                                SegSoc.ValorContribEmpresa = linha.ContrEPNovo;

                                SegSoc.TaxaEmpresa = TaxaEmp;
                                SegSoc.EstadoRegisto = EnumEstadoRegisto.erAlterado;
                                
                                #region Cria Apoios de Retoma
                                // Se existir valor de ISS EP para estgar no campo de Valor Isento
                                if (linha.ValorISEPTotal != 0)
                                {
                                    RhpBECadastroSegSocial SegSocIsEP = null;
                                    Single DiasRetoma = 0;
                                    // Looks for an existing prefixed record for the same employee,
                                    // map month and remuneration month, with nature P, employer
                                    // rate 0 and the same employee rate. Only an int result counts
                                    // as found.
                                    if (motor.DaValorUnico(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                        "SELECT TOP 1 Chave FROM CadastroSegSocial WHERE NOME LIKE '{0}%' AND Funcionario = '{1}' AND MesMapa = '{2}' AND DataRemuneracao = '{3}' AND Natureza = 'P' AND TaxaEmpresa = 0 AND TaxaFuncionario = {4}"
                                    , designacao, linha.Funcionario?.Replace("'", "''"), SegSoc.MesMapa?.Replace("'", "''"), SegSoc.DataRemuneracao?.Replace("'", "''"), SegSoc.TaxaFuncionario)) is int chaveIsEP)
                                    {
                                        SegSocIsEP = motor.RecursosHumanos.CadastroSegSocial.Edita(chaveIsEP);
                                    }
                                    else
                                    {
                                        // A new exempt record is cloned from SegSoc before its
                                        // value is reduced. All amounts and days are zeroed, and
                                        // the name gets the prefix with the original name cut to
                                        // 49 characters.
                                        SegSocIsEP = SegSoc.Clone();
                                        SegSocIsEP.EstadoRegisto = EnumEstadoRegisto.erInserido;
                                        SegSocIsEP.ValorContribEmpresa = 0;
                                        SegSocIsEP.ValorRem = 0;
                                        SegSocIsEP.TaxaEmpresa = 0;
                                        SegSocIsEP.ValorContribEmpresa = 0;
                                        SegSocIsEP.ValorContribFuncionario = 0;
                                        SegSocIsEP.DiasTrabalho = DiasRetoma;
                                        SegSocIsEP.ValorSeguros = 0;
                                        if (!SegSocIsEP.Nome.StartsWith(designacao))
                                            SegSocIsEP.Nome = designacao + Strings.Left(SegSocIsEP.Nome, 49);
                                    }

                                    // The exempt value moves from SegSoc to the exempt record, and
                                    // each recomputes its employee contribution. Example: 1000
                                    // with 200 exempt at an employee rate of 11 gives 22 on 200
                                    // and 88 on 800.
                                    SegSocIsEP.ValorRem += linha.ValorISEPTotal;
                                    SegSocIsEP.ValorContribFuncionario = SegSocIsEP.ValorRem * (SegSocIsEP.TaxaFuncionario / 100);
                                    SegSoc.ValorRem -= linha.ValorISEPTotal;
                                    SegSoc.ValorContribFuncionario = SegSoc.ValorRem * (SegSoc.TaxaFuncionario / 100);

                                    motor.RecursosHumanos.CadastroSegSocial.Actualiza(SegSocIsEP);
                                }
                                #endregion

                                // Retoma lines always get the prefix. Familia lines get it only
                                // from a fixed cutoff month onward, and in both cases only when
                                // the name lacks it.
                                if (parameters.origem == OrigemLinha.ApoioRetoma && !string.IsNullOrWhiteSpace(designacao) && !SegSoc.Nome.StartsWith(designacao))
                                    SegSoc.Nome = designacao + Strings.Left(SegSoc.Nome, 49);
                                else if (parameters.origem == OrigemLinha.ApoioFamilia && new DateTime(parameters.Ano, parameters.Mes, 1) >= new DateTime(2021, 12, 1) && !SegSoc.Nome.StartsWith(designacao))
                                    SegSoc.Nome = designacao + Strings.Left(SegSoc.Nome, 49);

                                // SegSoc is saved after the exempt record so the reduced value and
                                // contribution are the ones stored.
                                motor.RecursosHumanos.CadastroSegSocial.Actualiza(SegSoc);

                            }
                            else if (parameters.AtualizaDiasRemuneracaoPrincipal && linha.ChaveZero > 0)
                            {
                                //Atualiza a remuneração principal com os dias da Linha
                                RhpBECadastroSegSocial SegSocZero = motor.RecursosHumanos.CadastroSegSocial.Edita(linha.ChaveZero);
                                // Unmatched lines add their days into the fallback record, capped
                                // at 30. Example: 26 plus 6 trims the line to 4 and the record
                                // reaches 30. A record left with 0 days changes nature to "6".
                                if (SegSocZero.DiasTrabalho + (Single)linha.Dias > 30)
                                    linha.Dias = 30 - SegSocZero.DiasTrabalho;

                                SegSocZero.DiasTrabalho = SegSocZero.DiasTrabalho + (Single)linha.Dias;
                                SegSocZero.Editado = true;
                                SegSocZero.EstadoRegisto = EnumEstadoRegisto.erAlterado;
                                if (SegSocZero.DiasTrabalho == 0)
                                    SegSocZero.Natureza = "6";
                                motor.RecursosHumanos.CadastroSegSocial.Actualiza(SegSocZero);
                            }
                        }

                        if (parameters.AgrupaMovDRi)
                        {
                            Company comp = new Company() { Codigo = linhasEmpresa.Key };
                            // Runs per employee after all that employee's lines, inside the
                            // company transaction, using a Company that carries only Codigo.
                            this.AgrupaMovimentosDri(comp, parameters.Ano, parameters.Mes, false, linhasFunc.Key);
                        }
                    }

                    progress.Invoke(this, new ProgressChangedEventArgs(100, null));

                    // Cancellation is checked before commit, so the current company is rolled back
                    // and later companies are not touched.
                    if (cancelArgs.Cancel)
                    {
                        throw new OperationCanceledException();
                    }

                    motor.TerminaTransaccao();
                }
                catch (Exception)
                {
                    motor.DesfazTransaccao();
                    throw;
                }
            }
        }
        /// <summary>
        /// The definition and its discount, exemption-limit and incidence lists are read once from
        /// the source. A missing remuneration throws before any target is touched.
        /// </summary>
        public override void ReplicaRemuneracao(Company source, IEnumerable<Company> targets, string remuneracao)
        {
            ErpBS motorSource = MotorLE(source.Codigo);

            RhpBERemuneracao rem = motorSource.RecursosHumanos.Remuneracoes.Edita(remuneracao);

            if (rem == null)
                throw new ArgumentOutOfRangeException("Remuneração");

            // CamposUtil is cleared on the in-memory objects so those fields are not written to
            // targets.
            rem.CamposUtil.RemoveTodos();

            RhpBEDescontosRem descs = motorSource.RecursosHumanos.DescontosRem.ListaDescontosRemuneracao(remuneracao);
            RhpBELimitesIsencaoRem lims = motorSource.RecursosHumanos.LimitesIsencaoRem.ListaLimitesIsencaoRem(remuneracao);
            RhpBERemuneracoesIncidencia incs = motorSource.RecursosHumanos.RemuneracoesIncidencia.ListaRemuneracoesIncidencia(remuneracao);

            List<Exception> errors = new List<Exception>();

            foreach (Company target in targets)
            {
                ErpBS motorTarget = MotorLE(target.Codigo);

                motorTarget.IniciaTransaccao();

                try
                {
                    // Targets that already have the remuneration are left unchanged; their empty
                    // transaction is still committed.
                    if (!motorTarget.RecursosHumanos.Remuneracoes.Existe(remuneracao))
                    {
                        // The same objects are reused for every target, so EmModoEdicao is reset
                        // before each save.
                        rem.EmModoEdicao = false;
                        string msg = null;
                        motorTarget.RecursosHumanos.Remuneracoes.Actualiza(rem, ref msg);

                        foreach (RhpBEDescontoRem desc in descs)
                        {
                            desc.EmModoEdicao = false;
                            desc.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.DescontosRem.Actualiza(desc);
                        }

                        foreach (RhpBELimiteIsencaoRem lim in lims)
                        {
                            lim.EmModoEdicao = false;
                            lim.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.LimitesIsencaoRem.Actualiza(lim);
                        }

                        foreach (RhpBERemuneracaoIncidencia inc in incs)
                        {
                            inc.EmModoEdicao = false;
                            inc.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.RemuneracoesIncidencia.Actualiza(inc);
                        }
                    }

                    motorTarget.TerminaTransaccao();
                }
                catch (Exception ex)
                {
                    motorTarget.DesfazTransaccao();
                    // A failing target is rolled back and recorded, and the loop moves on to the
                    // remaining targets.
                    errors.Add(new Exception(string.Format("Erro ao replicar a remuneração para a empresa {0} : {1}"
                        , target.Codigo, ex.Message)));
                }
            }

            // All failures are reported together only after every target has been tried.
            if (errors.Count > 0)
                throw new AggregateException("Erro ao replicar remuneração", errors);
        }
        /// <summary>
        /// Follows the same pattern as ReplicaRemuneracao, for an absence and its partial and total
        /// remuneration lists. A missing absence throws before any target is touched.
        /// </summary>
        public override void ReplicaFalta(Company source, IEnumerable<Company> targets, string falta)
        {
            ErpBS motorSource = MotorLE(source.Codigo);

            RhpBEFalta flt = motorSource.RecursosHumanos.Faltas.Edita(falta);

            if (flt == null)
                throw new ArgumentOutOfRangeException("Falta");

            flt.CamposUtil.RemoveTodos();

            RhpBERemParciaisFalta remsParc = motorSource.RecursosHumanos.RemParciaisFalta.ListaRemuneracoesParciaisFalta(falta);
            RhpBERemTotaisFalta remsTot = motorSource.RecursosHumanos.RemTotaisFalta.ListaRemuneracoesTotaisFalta(falta);

            List<Exception> errors = new List<Exception>();

            foreach (Company target in targets)
            {
                ErpBS motorTarget = MotorLE(target.Codigo);

                motorTarget.IniciaTransaccao();

                try
                {
                    // Targets that already have the absence are skipped.
                    if (!motorTarget.RecursosHumanos.Faltas.Existe(falta))
                    {
                        flt.EmModoEdicao = false;
                        motorTarget.RecursosHumanos.Faltas.Actualiza(flt);

                        foreach (RhpBERemParcialFalta remParc in remsParc)
                        {
                            remParc.EmModoEdicao = false;
                            remParc.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.RemParciaisFalta.Actualiza(remParc);
                        }

                        foreach (RhpBERemTotalFalta remTot in remsTot)
                        {
                            remTot.EmModoEdicao = false;
                            remTot.CamposUtil.RemoveTodos();
                            motorTarget.RecursosHumanos.RemTotaisFalta.Actualiza(remTot);
                        }
                    }

                    motorTarget.TerminaTransaccao();
                }
                catch (Exception ex)
                {
                    motorTarget.DesfazTransaccao();
                    errors.Add(new Exception(string.Format("Erro ao replicar a falta para a empresa {0} : {1}."
                        , target.Codigo, ex.Message)));
                }
            }

            // Per-target failures are reported together after all targets have been tried; this
            // aggregate has no message of its own.
            if (errors.Count > 0)
                throw new AggregateException(errors);
        }
    }
}
