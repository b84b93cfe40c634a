/*
 * Reads the payroll movement lines that can be exempted or reduced for each company and returns
 * them as LinhaProcIsentar objects, with a text of warnings. Operacao chooses one of two SQL
 * templates, and the parameters may append extra filters to it. string.Format then fills the
 * template with the remuneration list, year, month, absence list and grouping flag, and GetData
 * runs it once per company. Each row becomes a line, adjusted by rules that depend on the
 * operation. Progress is reported after every row, a cancellation aborts the whole run, and any
 * other failure for a company becomes a warning.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public abstract partial class EngineBase
    {

        /// <summary>
        /// Builds the inside of a quoted SQL IN list and doubles single quotes in each value. For
        /// example ["A","B'C"] gives A','B''C, so IN ('{x}') becomes IN ('A','B''C'). A null
        /// element is joined as an empty string, and an empty sequence yields IN ('').
        /// </summary>
        private static string JoinSqlList(IEnumerable<string> values)
        {
            return string.Join("','", values.Select(v => v?.Replace("'", "''")));
        }

        /// <summary>
        /// Placeholders shared by both templates: {0} remunerations, {1} year, {2} month, {3}
        /// absences, {4} 1 when AgruparSubsidios is set. When that flag is 1, Natureza becomes 'F'
        /// for TipoVenc 2 and 'N' for 3. The SSTX subquery builds the date {1}*10000+{2}*100+1, for
        /// example 2020 and 4 give 20200401, read with style 112. It keeps the latest rate per
        /// SegSocial applied on or before that first day.
        /// </summary>
        public virtual List<LinhaProcIsentar> GetLinhasIsentar(GetLinhasIsentarParameters parameters, out string avisos, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            List<LinhaProcIsentar> linhas = new List<LinhaProcIsentar>();
            string query = null;
            if (parameters.Operacao == TipoOperacaoIsentar.ProporcionalSubsidios)
            {
                // Each movement of TipoVenc 2 or 3 is joined to every FuncComplementosBaixa record
                // that overlaps the period, so one movement can yield several rows. DuracaoLayOff
                // counts the overlap in days, inclusive. For example, an absence from 10 April to
                // 15 May against April 1–30 gives 20 + 1 = 21. PercAus is 100 times the Tempo of a
                // matching CadastroFaltas row, or 0 when there is none.
                query = @"
SELECT M.Funcionario, F.Nome, M.NumProc, M.IdLinha, M.CodMov, ValorIliquido = M.Valor
, DuracaoLayOff = DATEDIFF(DAY, CASE WHEN FCB.DataInicial > P.DataInicio THEN FCB.DataInicial ELSE P.DataInicio END, CASE WHEN FCB.DataFinal < P.DataFim THEN FCB.DataFinal ELSE P.DataFim END) + 1
, PercentagemEmpresa = SSTX.PercEmpresa, PercentagemFuncionario = SSTX.PercFuncionario
, M.ValorSujeitoSegSocial, M.ValorSegSocialEntPatronal, M.TipoVenc
, Natureza = CASE WHEN {4} = 0 THEN REM.MagneticoSegSocialVencimento ELSE CASE M.TipoVenc WHEN 2 THEN 'F' WHEN 3 THEN 'N' ELSE REM.MagneticoSegSocialVencimento END END
, M.AnoReferencia, M.MesFiscalReferencia
, RegimeParcial = CASE WHEN (SELECT TOP 1 RD.RegimeDuracao FROM FuncHorarios FH INNER JOIN HorariosTrabalho H ON FH.Horario = H.Horario INNER JOIN RegimesDuracaoTrab RD ON H.RegimeDTrab = RD.RegimeDTrab  WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC) = 2 THEN 1 ELSE 0 END
, Ausencia = FCB.Ausencia
, PercAus = 100 * ISNULL((SELECT TOP 1 Tempo 
					FROM CadastroFaltas CF 
						INNER JOIN TiposAusenciaFaltas TAF ON CF.Falta = TAF.Falta
				   WHERE TAF.Ausencia = FCB.Ausencia AND CF.Data > (CASE WHEN FCB.DataInicial > P.DataInicio THEN FCB.DataInicial ELSE P.DataInicio END)
                        AND CF.Funcionario = M.Funcionario
				   ), 0)
, DataInicial = CASE WHEN FCB.DataInicial > P.DataInicio THEN FCB.DataInicial ELSE P.DataInicio END
, DataFinal = CASE WHEN FCB.DataFinal < P.DataFim THEN FCB.DataFinal ELSE P.DataFim END
, Chave = 0, M.CalculoDiferidoActivo, M.Origem
FROM MovimentosFuncionarios M
    INNER JOIN PeriodoDetalhado P ON P.Periodo = M.Periodo and P.Ano = M.AnoReferencia and P.NumPeriodo = M.PeriodoReferencia 
	INNER JOIN Funcionarios F ON M.Funcionario = F.Codigo
	INNER JOIN FuncComplementosBaixa FCB ON M.Funcionario = FCB.Funcionario AND NOT (FCB.DataFinal < P.DataInicio OR FCB.DataInicial > P.DataFim)
	INNER JOIN Remuneracoes REM ON REM.Remuneracao = M.CodMov
	INNER JOIN 
				(
					SELECT SegSocial, PercEmpresa, PercFuncionario, ROWNO = ROW_NUMBER() OVER (PARTITION BY SegSocial ORDER BY DataAplicacao DESC)
					FROM SegSocialDescontos 
					WHERE DataAplicacao <= CONVERT(DATETIME, CAST({1} * 10000 + {2} * 100 + 1 AS NVARCHAR(8)), 112)
				) SSTX ON SSTX.ROWNO = 1 AND M.SegSocial = SSTX.SegSocial
WHERE M.TipoTabela = 1 AND M.TipoVenc IN (2, 3)
AND M.Ano = {1} AND M.MesFiscal = {2}
AND FCB.Ausencia IN ('{3}') 
AND M.CodMov IN ('{0}') 
ORDER BY M.Funcionario, M.AnoReferencia, M.PeriodoReferencia";
            }
            else
            {
                // Rows go into #TMPIS so that a later UPDATE can assign Chave values.
                // ValorTrabLayoff is ValorDescontado / Tempo * (factor - Tempo), the value of the
                // part of each day that was worked. For example 20 discounted over Tempo 0.5 gives
                // 40 * 0.5 = 20. The factor is 3 on 28 February when the previous day has a record
                // with smaller Tempo, otherwise 1. Shift-subsidy movements (CodSubsTurno) take the
                // VD1 figures and a duration of zero.
                query = @"
SET NOCOUNT ON;
EXEC STD_DropTempTable '#TMPIS'

SELECT M.Funcionario, F.Nome, M.NumProc, M.IdLinha, M.CodMov, M.ValorIliquido, M.Valor
	, TemDesconto       = CAST(CASE WHEN (CASE WHEN M.CodMov = P.CodSubsTurno THEN VD1.ValorDescontado ELSE VD.ValorDescontado END) IS NULL THEN 0 ELSE 1 END AS BIT)
	, ValorDescontado   = CASE WHEN M.CodMov = P.CodSubsTurno THEN VD1.ValorDescontado ELSE VD.ValorDescontado END
	, ValorPago         = CASE WHEN M.CodMov = P.CodSubsTurno THEN VD1.ValorTrabLayoff ELSE VD.ValorTrabLayoff END 
	, DuracaoLayOff     = CASE WHEN M.CodMov = P.CodSubsTurno THEN 0 ELSE VD.DuracaoLayOff END
	, DuracaoTrabLayoff = CASE WHEN M.CodMov = P.CodSubsTurno THEN 0 ELSE VD.DuracaoTrabLayoff END
	, M.SegSocial, PercentagemEmpresa = SSTX.PercEmpresa
	, PercentagemFuncionario = SSTX.PercFuncionario
	, M.ValorSujeitoSegSocial, M.ValorSegSocialEntPatronal
	, M.TipoVenc, Natureza = CASE WHEN {4} = 0 THEN R.MagneticoSegSocialVencimento ELSE CASE M.TipoVenc WHEN 2 THEN 'F' WHEN 3 THEN 'N' ELSE R.MagneticoSegSocialVencimento END END
	, R.LinhaIndividual
	, Chave = CASE WHEN R.LinhaIndividual = 1 AND ValorSujeitoSegSocial <> 0 THEN 
	        IsNull((SELECT TOP 1 C.Chave FROM CadastroSegSocial C 
			        WHERE C.Ano = M.Ano AND C.MesMapa = CAST(M.Ano * 100 + M.MesFiscal AS NVARCHAR(6)) 
			        AND M.Funcionario = C.Funcionario AND ROUND(C.ValorRem, 2) = ROUND(M.ValorSujeitoSegSocial, 2) 
			        AND C.DataRemuneracao = CAST(M.AnoReferencia * 100 + M.MesFiscalReferencia AS NVARCHAR(6))
			        AND C.Natureza = R.MagneticoSegSocialVencimento
					AND C.TaxaEmpresa = SSTX.PercEmpresa
	        ),0)
        ELSE 0 END
	, M.Ano, M.AnoReferencia, M.MesFiscal, M.MesFiscalReferencia, M.CalculoDiferido
    , M.Origem, M.CalculoDiferidoActivo

INTO #TMPIS

FROM	MovimentosFuncionarios M
	    INNER JOIN Funcionarios F ON M.Funcionario = F.Codigo
		INNER JOIN PeriodoDetalhado PD ON M.Periodo = PD.Periodo AND M.AnoReferencia = PD.Ano AND M.MesFiscalReferencia = PD.MesFiscal 
		LEFT JOIN 
            (
                SELECT VD.Funcionario, VD.TipoVenc, VD.NumProc, VD.IdLinhaProc, VD.CodMov
					, ValorDescontado = SUM(VD.ValorDescontado)
					, DuracaoLayOff = SUM(cast(VD.Tempo as decimal(18,4)))
					, DuracaoTrabLayoff = SUM((CASE WHEN Month(VD.Data) = 2 AND Day(VD.Data) = 28 AND VD2.Data IS not null AND VD2.Tempo < VD.Tempo THEN 3 ELSE 1 END)-CAST(VD.Tempo as decimal(18,4)))
					, ValorTrabLayoff = SUM(VD.ValorDescontado / cast(VD.Tempo as decimal(18,4)) * ((CASE WHEN Month(VD.Data) = 2 AND Day(VD.Data) = 28 AND VD2.Data IS not null AND VD2.Tempo < VD.Tempo THEN 3 ELSE 1 END)-CAST(VD.Tempo as decimal(18,4)))) 
				FROM ValoresDescontadosFaltas VD
                LEFT JOIN ValoresDescontadosFaltas VD2 ON VD2.NumProc = VD.NumProc AND VD2.Falta = VD.Falta AND VD2.CodMov = VD.CodMov AND VD2.Data = DATEADD(day,-1,VD.data)
				WHERE VD.Tempo <> 0 AND VD.Falta IN (SELECT FALTA FROM TiposAusenciaFaltas WHERE Ausencia IN ('{3}'))
				GROUP BY VD.Funcionario, VD.TipoVenc, VD.NumProc, VD.IdLinhaProc, VD.CodMov
			) VD ON M.NumProc = VD.NumProc AND M.IdLinha = VD.IdLinhaProc
		LEFT JOIN 
            (
                SELECT VD1.Funcionario, VD1.TipoVenc, VD1.NumProc, VD1.IdLinhaProc, VD1.CodMov
					, ValorDescontado = SUM(VD1.ValorDescontado)
					, ValorTrabLayoff = SUM(VD1.ValorDescontado / cast(VD1.Tempo as decimal(18,4)) * ((CASE WHEN VD1.Horas = 1 THEN CASE WHEN ISNULL(F.NumHorasSemInstrumentos,0) = 1 THEN F.HorasSemana / 5 ELSE I.NumHoras / 5 END ELSE 1 END)-cast(VD1.Tempo as decimal(18,4)))) 
				FROM ValoresDescontadosFaltas VD
					 CROSS JOIN ParametrosRHP P
					 INNER JOIN ValoresDescontadosFaltas VD1 ON VD1.Data = VD.Data AND VD1.Falta = P.CodFaltaTurno AND VD.Funcionario = VD1.Funcionario AND VD.TipoVenc = VD1.TipoVenc AND VD.NumProc = VD1.NumProc
					 INNER JOIN Funcionarios F ON VD.Funcionario = F.Codigo 
					 INNER JOIN Instrumentos I ON F.Instrumento = I.Instrumento
				WHERE VD.Tempo <> 0 AND VD.Falta IN (SELECT FALTA FROM TiposAusenciaFaltas WHERE Ausencia IN ('{3}'))
				GROUP BY VD1.Funcionario, VD1.TipoVenc, VD1.NumProc, VD1.IdLinhaProc, VD1.CodMov
			) VD1 ON M.NumProc = VD1.NumProc AND M.IdLinha = VD1.IdLinhaProc

		INNER JOIN Remuneracoes R ON R.Remuneracao = M.CodMov
		INNER JOIN 
            (
			    SELECT SegSocial, PercEmpresa, PercFuncionario, ROWNO = ROW_NUMBER() OVER (PARTITION BY SegSocial ORDER BY DataAplicacao DESC)
			    FROM SegSocialDescontos 
			    WHERE DataAplicacao <= CONVERT(DATETIME, CAST({1} * 10000 + {2} * 100 + 1 AS NVARCHAR(8)), 112)
			) SSTX ON SSTX.ROWNO = 1 AND M.SegSocial = SSTX.SegSocial
        CROSS JOIN ParametrosRHP P

WHERE M.TipoTabela = 1 AND M.Ano = {1} AND M.MesFiscal = {2}";

                // Manter keeps only movements with no absence and whose code is not a
                // CodVencimento in ParametrosRHP.
                if (parameters.Operacao == TipoOperacaoIsentar.Manter)
                    query += "\n AND M.Ausencia IS NULL AND M.CodMov NOT IN (SELECT CodVencimento FROM ParametrosRHP) ";

                // '{3}' is left for string.Format, so it receives the same absence list as the
                // rest of the template.
                if (parameters.Operacao == TipoOperacaoIsentar.Proporcional)
                    query += "\n AND EXISTS(SELECT * FROM ComplementosBaixaRem CBR WHERE CBR.Remuneracao = M.CodMov AND CBR.Ausencia IN ('{3}')) ";

                // Requires an Origem 11 movement for the same employee and reference month with
                // one of the filtered absences. These lists are interpolated now, before
                // string.Format runs.
                if (parameters.FiltrarAusencias)
                {
                    query += $"\n AND EXISTS(SELECT * FROM MovimentosFuncionarios F WHERE F.Funcionario = M.Funcionario \n AND F.AnoReferencia = M.AnoReferencia AND F.MesFiscalReferencia = M.MesFiscalReferencia AND F.Origem = 11 AND F.Ausencia IN ('{JoinSqlList(parameters.FiltroAusencias)}') ) ";
                    // For Manter, also excludes remunerations that ComplementosBaixaRem maps to
                    // the filtered absences.
                    if (parameters.Operacao == TipoOperacaoIsentar.Manter)
                        query += $"\n AND NOT EXISTS(SELECT * FROM ComplementosBaixaRem CBR WHERE CBR.Remuneracao = M.CodMov AND CBR.Ausencia IN ('{JoinSqlList(parameters.FiltroAusencias)}'))";
                }

                // Appended to the WHERE clause of the SELECT INTO, so it must come before the
                // UPDATE text below.
                if (parameters.MostrarApenasComValorSujeito)
                    query += " AND M.ValorSujeitoSegSocial <> 0 ";

                // Gives rows still at Chave 0 a CadastroSegSocial key matched without the value,
                // skipping keys already held in #TMPIS. The CodMov filter runs only on the final
                // SELECT, so that exclusion takes into account every row in the table, including
                // remunerations that are not returned. '{{0}}' comes out as '{0}' for the later
                // string.Format.
                query += $@"
UPDATE M
SET Chave = IsNull((SELECT TOP 1 C.Chave FROM CadastroSegSocial C 
			    WHERE C.Ano = M.Ano AND C.MesMapa = CAST(M.Ano * 100 + M.MesFiscal AS NVARCHAR(6)) 
			    AND M.Funcionario = C.Funcionario
			    AND C.DataRemuneracao = CAST(M.AnoReferencia * 100 + M.MesFiscalReferencia AS NVARCHAR(6))
			    AND C.Natureza = M.Natureza
				AND C.TaxaEmpresa = M.PercentagemEmpresa
                AND C.Chave NOT IN (SELECT CHAVE FROM #TMPIS)
            ), 0)
FROM #TMPIS M
WHERE M.Chave = 0

SET NOCOUNT OFF;
SELECT * FROM #TMPIS WHERE CodMov IN ('{{0}}') ";
                // Runs after the SELECT within the same batch, so the temporary table is dropped
                // once its rows are read.
                query += "\nEXEC STD_DropTempTable '#TMPIS'";
            }

            // Each company gets an equal share of the 0–100 progress range.
            int num = parameters.Companies.Count();
            int i = 0;

            // With 4 companies step is 25. An empty company list makes this decimal division throw
            // DivideByZeroException before any query runs.
            decimal step = 100 / (decimal)num;

            var avisosSb = new StringBuilder();

            foreach (var company in parameters.Companies)
            {
                try
                {
                    // The query is formatted again for each company, with the same arguments each
                    // time.
                    var dt = GetData(company.Codigo, string.Format(query, JoinSqlList(parameters.Remuneracoes), parameters.Ano, parameters.Mes, JoinSqlList(parameters.Ausencias), parameters.AgruparSubsidios ? 1 : 0));

                    int total = dt.Rows.Count;
                    int j = 0;

                    foreach (DataRow dr in dt.Rows)
                    {
                        // The casts expect the SQL column types: int NumProc, smallint IdLinha and
                        // reference fields, float values. PercEncargo is rounded to 3 decimal
                        // places.
                        LinhaProcIsentar linha = new LinhaProcIsentar
                        {
                            Selected = true,
                            Empresa = company.Codigo,
                            Funcionario = (string)dr["Funcionario"],
                            Remuneracao = (string)dr["CodMov"],
                            Nome = (string)dr["Nome"],
                            NumProc = (int)dr["NumProc"],
                            IdLinha = (short)dr["IdLinha"],
                            ValorBruto = (double)dr["ValorIliquido"],
                            ValorSujeito = (double)dr["ValorSujeitoSegSocial"],
                            Natureza = Convert.ToString(dr["Natureza"]),
                            PercEncargo = Math.Round(Convert.ToDecimal(dr["PercentagemEmpresa"]), 3),
                            ChaveSS = (int)dr["Chave"],
                            AnoRef = (short)dr["AnoReferencia"],
                            MesRef = (short)dr["MesFiscalReferencia"],
                            TipoVencimento = (short)dr["TipoVenc"],
                            ValorEncargo = Convert.ToDouble(dr["ValorSegSocialEntPatronal"])
                        };

                        // This branch has no MostrarApenasComValorSujeito filter in SQL, so it is
                        // applied here instead.
                        if (parameters.Operacao == TipoOperacaoIsentar.ProporcionalSubsidios)
                        {
                            // Rounds the day count up to the next half day before FixDuracao. For
                            // example 20.2 becomes ceil(40.4) / 2 = 20.5.
                            linha.DiasPropLayoff = Extensions.FixDuracao(linha.AnoRef, linha.MesRef, Math.Ceiling(Math.Round(Convert.ToDouble(dr["DuracaoLayOff"]), 3) * 2) / 2);
                            // Scales the days by the absence percentage. For example 20.5 days at
                            // PercAus 50 gives 10.25. With PercAus 0 the days become 0.
                            linha.DiasPropLayoff = linha.DiasPropLayoff * Math.Round(Convert.ToDouble(dr["PercAus"]), 2) / 100;
                            linha.DiasPropLayoff = Math.Round(linha.DiasPropLayoff, 2);
                            // Daily value over a 30-day month. For example 900 / 30 * 10.25 =
                            // 307.5.
                            linha.VencPropLayoff = (linha.ValorSujeito / 30 * linha.DiasPropLayoff).Arredonda(2);
                            linha.TemDesconto = linha.DiasPropLayoff < 30;

                            // Compares whole-euro parts of the expected employer charge and the
                            // one recorded. For example 1000 * 23.75 / 100 = 237.5 becomes 237. If
                            // 150 was recorded, 237 > 150, so the line is left unselected and a
                            // warning is added.
                            if (Math.Truncate((decimal)linha.ValorSujeito * linha.PercEncargo / 100) > Math.Truncate((decimal)linha.ValorEncargo))
                            {
                                linha.Selected = false;
                                avisosSb.AppendLine($"Na empresa {linha.Empresa}, no funcionário {linha.Funcionario} a remuneração {linha.Remuneracao} encontra-se com encargo já reduzido no processamento e a linha não foi selecionada.");
                            }

                            if (linha.ValorSujeito > 0 || !parameters.MostrarApenasComValorSujeito)
                            {
                                // Rows from several overlapping absence records for the same
                                // movement line are merged into the first one, adding their days
                                // and values together.
                                var lx = linhas.FirstOrDefault(l => l.Funcionario == linha.Funcionario && l.AnoRef == linha.AnoRef && l.MesRef == linha.MesRef && l.Remuneracao == linha.Remuneracao && l.IdLinha == linha.IdLinha && l.NumProc == linha.NumProc);

                                if (lx == null)
                                {
                                    // When ValorSujeitoNovo is within 0.05 of zero, the line is
                                    // set to the full subject value over 30 days.
                                    if (Math.Abs(linha.ValorSujeitoNovo) < 0.05)
                                    {
                                        linha.VencPropLayoff = linha.ValorSujeito;
                                        linha.DiasPropLayoff = 30;
                                    }
                                    linhas.Add(linha);
                                }
                                else
                                {
                                    // The same near-zero check is repeated after adding each
                                    // further row.
                                    lx.VencPropLayoff += linha.VencPropLayoff;
                                    lx.DiasPropLayoff += linha.DiasPropLayoff;
                                    if (Math.Abs(lx.ValorSujeitoNovo) < 0.05)
                                    {
                                        lx.VencPropLayoff = lx.ValorSujeito;
                                        lx.DiasPropLayoff = 30;
                                    }
                                }
                            }


                        }
                        else
                        {
                            bool calculoDiferidoActivo = Convert.ToBoolean(dr["CalculoDiferidoActivo"]);
                            int origem = Convert.ToInt32(dr["Origem"]);

                            // Natureza P on a movement from an earlier reference month with Origem
                            // 1 or 2 is recoded as 6.
                            if (linha.Natureza == "P" && (new DateTime(linha.AnoRef, linha.MesRef, 1)) < (new DateTime(parameters.Ano, parameters.Mes, 1)) && (origem == 2 || origem == 1))
                                linha.Natureza = "6";
                            
                            // Lines get discount figures only when the SQL found discounted
                            // absence values.
                            if ((bool)dr["TemDesconto"])
                            {
                                linha.ValorDescontado = Math.Round((double)dr["ValorDescontado"], 2);
                                linha.VencPropLayoff = Math.Round((double)dr["ValorPago"], 2);

                                // The paid value is capped at the subject value unless
                                // PPAPerAnteriores is set and deferred calculation is inactive.
                                if ((!parameters.PPAPerAnteriores || calculoDiferidoActivo) && linha.ValorSujeito < linha.VencPropLayoff)
                                    linha.VencPropLayoff = linha.ValorSujeito;

                                // The worked duration is rounded up to a half day, the same way as
                                // in the subsidies branch.
                                linha.DiasPropLayoff = Math.Ceiling(Math.Round(Convert.ToDouble(dr["DuracaoTrabLayoff"]), 3) * 2) / 2;
                                linha.TemDesconto = true;

                                // These lines are still added below, just unselected.
                                if ((parameters.Operacao == TipoOperacaoIsentar.Proporcional) && linha.DiasPropLayoff == 0)
                                {
                                    linha.Selected = false;
                                }
                            }

                            // Proporcional keeps only lines with a discount, and Manter only lines
                            // without one. && binds before ||.
                            if (parameters.Operacao == TipoOperacaoIsentar.Proporcional && linha.TemDesconto || parameters.Operacao == TipoOperacaoIsentar.Manter && !linha.TemDesconto)
                            {
                                linhas.Add(linha);
                            }
                        }
                        j++;

                        // For example, with step 25, company index 1 and 10 rows, after row 5 the
                        // progress is 25 + 2.5 * 5 = 37.5, shown as 37.
                        progress?.Invoke(this, new ProgressChangedEventArgs((int)(step * i + (step / total) * j), company.Codigo));

                        // Cancellation is checked only after a row, so a company that returns no
                        // rows never checks it. The rethrow below lets it escape the catch that
                        // collects per-company errors.
                        if (cancelArgs?.Cancel == true)
                            throw new OperationCanceledException();
                    }
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    // A failing company, including a cast error on any row, is reported here.
                    // Lines it added before the failure stay in the list, and the next company is
                    // still read.
                    avisosSb.AppendLine($"Ocorreu um erro ao ler os dados para a empresa {company.Codigo}: {ex.Message}.");
                }

                i++;
            }

            // Warnings are only assigned on a normal return. A cancellation leaves through the
            // exception instead.
            avisos = avisosSb.ToString();

            return linhas;
        }
    }
}
