/*
 * Builds adjusted-payment lines for the absence-payment movements of one fiscal year and month
 * across the given companies, keeping each line's value between a floor and a ceiling derived from
 * the minimum monthly wage of its reference year. For each company, one SQL query gathers the
 * movements with their counted absence days, schedule hours, linked remuneration totals and period
 * dates. Each row then becomes a Processamento whose duration, limits, new value and explanatory
 * notes are filled in. Part-time and full-time employees take separate paths, shaped by the flags
 * passed in. Warnings are gathered across companies and returned with the lines, and progress is
 * reported after each company.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAROTRO.HumanResources.SS2020.Entities;
using Microsoft.VisualBasic;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public partial class EngineV10 : EngineBase
	{
        /// <summary>
        /// Returns the lines grouped by company in input order, each company's rows sorted by
        /// employee, reference year and reference period; warnings come back through avisos.
        /// Cancellation is checked only after a company finishes and raises
        /// OperationCanceledException, so the partial list is not returned; progress is invoked
        /// without a null check, so a handler must be supplied.
        /// </summary>
        public override List<Processamento> GetProcessamentos(List<Company> companies, int Ano, int mes, IEnumerable<string> ausencias, bool propLimHorasCompleto, bool parciaisUsaRegraSS, bool usarRegrasCodTrab, bool fixFev28, out string avisos, ProgressChangedEventHandler progress, System.ComponentModel.CancelEventArgs cancelArgs)
		{
            // The database engine is opened once from the first company's code and reused for
            // every company, whose tables are reached by prefixing that company's DBName; the list
            // must hold at least one company.
            var codEmpresa = companies.FirstOrDefault().Codigo;
            ErpBS100.ErpBS motor = MotorLE(codEmpresa);
			var linhas = new List<Processamento>();
			Processamento linha = null;

            // Count of finished companies, used only for the progress percentage.
            int y = 0;
            System.Text.StringBuilder retAvisos = new System.Text.StringBuilder();
            foreach (var company in companies)
            {

				// Running total of days for the current employee, reference year and reference
				// period (items 1 to 4), reset per company; it caps consecutive part-time lines of
				// the same month at 30 days, which works only because the query orders rows by
				// those same keys.
				var funcAccum = new Tuple<string, int, int, double>("", 0, 0, 0);

				// The FLOAT/FLOOR casts truncate dates to midnight. TxSS is the employer
				// contribution as a percentage of the amount subject to social security, 0 when
				// that amount is 0. RegimeParcial is 1 when the latest schedule started by the
				// movement's end date has duration regime 2. HorasHorario falls back from that
				// schedule's hours to the employee's weekly hours or the instrument hours, then 0.
				// Subquery X counts distinct already-processed absence dates within the movement's
				// date range, skipping the 31st unless something was discounted. Absence codes are
				// quoted with embedded quotes doubled.
				string query = $@"SELECT M.Funcionario, F.Nome, M.Valor, Dias = ISNULL(X.Dias, 0.0), M.NumProc
, M.DomicilioFiscal
, TxSS = CASE WHEN ValorSujeitoSegSocial <> 0 THEN ValorSegSocialEntPatronal / ValorSujeitoSegSocial * 100 ELSE 0 END
, M.IdLinha, M.AnoReferencia, M.PeriodoReferencia
, RegimeParcial = CASE WHEN (SELECT TOP 1 RD.RegimeDuracao FROM {company.DBName}..FuncHorarios FH INNER JOIN {company.DBName}..HorariosTrabalho H ON FH.Horario = H.Horario INNER JOIN {company.DBName}..RegimesDuracaoTrab RD ON H.RegimeDTrab = RD.RegimeDTrab  WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC) = 2 THEN 1 ELSE 0 END
, HorasHorario = COALESCE((SELECT TOP 1 H.TotalHoras FROM {company.DBName}..FuncHorarios FH INNER JOIN {company.DBName}..HorariosTrabalho H ON FH.Horario = H.Horario WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC), (CASE WHEN F.NumHorasSemInstrumentos = 1 THEN F.HorasSemana ELSE I.NumHoras END), 0.0)
, HorasIRT = I.NumHoras
, S.Situacao, S.Tipo, F.PertenceOrgaosSoc
, M.DataInicial, M.DataFinal, FaltaInicial = X.Ini, FaltaFinal = X.Fim, P.DiasProcessamentoFixo30
, M.Ausencia
, Vencimento = ISNULL((SELECT SUM(M1.ValorIliquido)
              FROM	{company.DBName}..MovimentosFuncionarios M1
		           INNER JOIN {company.DBName}..ComplementosBaixaRem C ON M1.CodMov = C.Remuneracao AND C.Ausencia = M.Ausencia
              WHERE	M1.TipoVenc = 1 AND M1.TipoTabela = 1 AND M1.CalculoDiferido = 0 AND M1.Ano = M1.AnoReferencia AND M1.MesFiscal = M1.MesFiscalReferencia AND M1.NumProc = M.NumProc), 0.0)
, DataAusIniEfetiva = (SELECT DataInicial FROM {company.DBName}..FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, DataAusFimEfetiva = (SELECT DataFinal FROM {company.DBName}..FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, M.CodMov
, PerInicial = P.DataInicio, PerFinal = P.DataFim

, RetribuicaoNormal = ISNULL(
	(SELECT SUM(ValorIliquido)
	 FROM	{company.DBName}..MovimentosFuncionarios M1
            INNER JOIN {company.DBName}..ComplementosBaixaRem CBR ON M1.CodMov = CBR.Remuneracao AND CBR.Ausencia = M.Ausencia
	 WHERE	M1.Funcionario = M.Funcionario AND M1.Origem IN (1, 3) AND M1.AnoReferencia = M.AnoReferencia AND M1.MesFiscalReferencia = M.MesFiscalReferencia 
			AND M1.CalculoDiferido = 0 AND M1.TipoVenc = 1 AND M1.TipoTabela = 1
	), 0.0)

FROM {company.DBName}..MovimentosFuncionarios M
    CROSS JOIN {company.DBName}..ParametrosRHP R
    INNER JOIN {company.DBName}..PeriodoDetalhado P ON P.Periodo = M.Periodo and P.Ano = M.AnoReferencia and P.NumPeriodo = M.PeriodoReferencia 
	INNER JOIN {company.DBName}..Funcionarios F ON M.Funcionario = F.Codigo
    INNER JOIN {company.DBName}..Instrumentos I ON M.Instrumento = I.Instrumento
    INNER JOIN {company.DBName}..Situacoes S ON F.Situacao = S.Situacao
    INNER JOIN {company.DBName}..TiposAusencia A ON M.Ausencia = A.Ausencia AND M.CodMov = A.RemPagamento

LEFT JOIN (
    SELECT M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
        , Dias = COUNT(DISTINCT CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME))
        , Ini = MIN((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
        , Fim = MAX((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
      FROM {company.DBName}..MovimentosFuncionarios M 
		   INNER JOIN {company.DBName}..TiposAusencia TA ON TA.RemPagamento = M.CodMov AND M.Ausencia = TA.Ausencia
		   INNER JOIN {company.DBName}..TiposAusenciaFaltas TAF ON TAF.Ausencia = TA.Ausencia
           INNER JOIN {company.DBName}..PeriodoDetalhado PD ON M.Periodo = PD.Periodo AND PD.Ano = M.AnoReferencia AND PD.MesFiscal = M.MesFiscalReferencia
	       INNER JOIN {company.DBName}..CadastroFaltas CF ON CF.JaProcessado = 1 AND CF.Falta = TAF.Falta AND M.Funcionario = CF.Funcionario
                                        AND CF.NumProc = M.NumProc AND ((M.CalculoDiferidoActivo = 1 AND CF.DATA BETWEEN PD.DataInicio AND PD.DataFim) OR M.CalculoDiferidoActivo = 0)
										AND CF.DATA >= (CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME)) 
										AND CF.DATA < DATEADD(DAY, 1, (CAST(FLOOR(CAST(M.DataFinal AS FLOAT)) AS DATETIME)))
										AND (DAY(CF.DATA) < 31 OR CF.ValorDescontado > 0)
     WHERE M.Origem IN (7,11)
           
	GROUP BY M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
	) X ON M.NumProc = X.NumProc AND M.IdLinha = X.IdLinha AND M.Funcionario = X.Funcionario

WHERE M.Ano = {Ano} AND M.Origem IN (11,7) AND M.MesFiscal = {mes} AND A.Ausencia IN ('{String.Join("','", ausencias.Select(a => (a ?? "").Replace("'", "''")))}')

ORDER BY M.Funcionario, M.AnoReferencia, M.PeriodoReferencia
";

                // The loop reads the current row's columns through Valor and moves on with
                // Seguinte at the end of each pass until NoFim.
                var registos = motor.Consulta(query);
                while (!registos.NoFim())
                {
                    // The minimum wage depends on the row's reference year and tax domicile, not
                    // on the processed year, so lines for earlier periods use that year's value.
                    double rmmg = DaRmmg(Convert.ToInt32(registos.Valor("AnoReferencia")), Convert.ToInt32(registos.Valor("DomicilioFiscal")));

                    // The line is added to the result before its limits are worked out, so every
                    // later change to linha is what the caller gets. RMMGDia divides the wage by
                    // the fixed processing days, e.g. 760 / 30 = 25.33 per day; Duracao starts as
                    // the query's distinct absence day count.
                    linhas.Add(linha = new Processamento()
					{
						Empresa = company.Codigo,
						Funcionario = Convert.ToString(registos.Valor("Funcionario")),
						Nome = Convert.ToString(registos.Valor("Nome")),
						ValorAtual = Convert.ToDouble(registos.Valor("Valor")),
						NumProc = Convert.ToInt32(registos.Valor("NumProc")),
						TxSS = Math.Round(Convert.ToDouble(registos.Valor("TxSS")), 3),
						IdLinha = Convert.ToInt32(registos.Valor("IdLinha")),
						AnoRef = Convert.ToInt32(registos.Valor("AnoReferencia")),
						PeriodoRef = Convert.ToInt32(registos.Valor("PeriodoReferencia")),
						Parcial = Convert.ToInt32(registos.Valor("RegimeParcial")) == 1,
						Situacao = Convert.ToString(registos.Valor("Situacao")),
						TipoSituacao = Convert.ToInt32(registos.Valor("Tipo")),
						MOE = Convert.ToBoolean(registos.Valor("PertenceOrgaosSoc")),
						DiasProc30 = Convert.ToInt32(registos.Valor("DiasProcessamentoFixo30")),
                        RMMG = rmmg,
                        RMMGDia = rmmg / Convert.ToDouble(registos.Valor("DiasProcessamentoFixo30")),

						Duracao = Convert.ToDouble(registos.Valor("Dias")),
						Remuneracao = Convert.ToString(registos.Valor("CodMov")),

						RetribNormal = Convert.ToDouble(registos.Valor("RetribuicaoNormal")),

					});
					
                    // Hours of the schedule in force and of the instrument; their ratio becomes
                    // the hour coefficient on the part-time path and on the proportional full-time
                    // path.
                    double horasHorario = Convert.ToDouble(registos.Valor("HorasHorario"));
                    double horasIRT = Convert.ToDouble(registos.Valor("HorasIRT"));

                    // The raw day count goes through FixDuracao for the reference year and period
                    // before any branch; the part-time social-security path may replace it and
                    // passes the new value through FixDuracao again.
                    linha.Duracao = Extensions.FixDuracao(linha.AnoRef, linha.PeriodoRef, linha.Duracao);

					if (linha.Parcial == true)
					{
                        // With this rule the duration is rebuilt from the first and last absence
                        // dates, and the value starts from the linked remuneration (Vencimento)
                        // instead of the movement's current value.
                        if (parciaisUsaRegraSS)
                        {
                            linha.Notas += $"RMMG por dia = {linha.RMMG:N2} / {linha.DiasProc30} dias proc. fixo\n";

                            bool processo = true;
                            // Both checks run, so one row can add two warnings; if either fails,
                            // the duration from the query is kept and the limits below are still
                            // computed.
                            if (DBNull.Value.Equals(registos.Valor("FaltaInicial")) || DBNull.Value.Equals(registos.Valor("FaltaFinal"))
                                || string.IsNullOrWhiteSpace(Convert.ToString(registos.Valor("FaltaInicial"))) || string.IsNullOrWhiteSpace(Convert.ToString(registos.Valor("FaltaFinal"))))
                            {
                                retAvisos.AppendLine($"Não foi possivel determinar as faltas associadas à ausência do funcionário {linha.Funcionario} na empresa {company.Codigo}.");
                                processo = false;
                            }
                            if (DBNull.Value.Equals(registos.Valor("DataAusIniEfetiva")) || DBNull.Value.Equals(registos.Valor("DataAusFimEfetiva"))
                                || string.IsNullOrWhiteSpace(Convert.ToString(registos.Valor("DataAusIniEfetiva"))) || string.IsNullOrWhiteSpace(Convert.ToString(registos.Valor("DataAusFimEfetiva"))))
                            {
                                retAvisos.AppendLine($"Não foi possivel determinar a ausência total para o funcionário {linha.Funcionario} na empresa {company.Codigo}.");
                                processo = false;
                            }
                            if (processo)
                            {
                                DateTime fIni = Convert.ToDateTime(registos.Valor("FaltaInicial")).Date;
                                DateTime fFim = Convert.ToDateTime(registos.Valor("FaltaFinal")).Date;
                                DateTime ausIni = DBNull.Value.Equals(registos.Valor("DataAusIniEfetiva")) ? default(DateTime) : Convert.ToDateTime(registos.Valor("DataAusIniEfetiva")).Date;
                                DateTime ausFim = DBNull.Value.Equals(registos.Valor("DataAusFimEfetiva")) ? default(DateTime) : Convert.ToDateTime(registos.Valor("DataAusFimEfetiva")).Date;

                                // A Monday start moves back to Sunday and then to Saturday. Each
                                // step is taken only while it stays on or after both the effective
                                // absence start and the period start, and a failed step stops the
                                // extension.
                                if (fIni.DayOfWeek == DayOfWeek.Monday)
                                {
                                    DateTime perIni2 = fIni.AddDays(-1); //Faltas iniciadas na segunda-feira, assumir início no domingo anterior
                                    DateTime perDataInicio = Convert.ToDateTime(registos.Valor("PerInicial")).Date;
                                    if (perIni2 >= ausIni && perIni2 >= perDataInicio)
                                    {
                                        fIni = perIni2;
                                        DateTime perIni3 = perIni2.Date.AddDays(-1); //Assumir início no sábado anterior
                                        if (perIni3 >= ausIni && perIni3 >= perDataInicio)
                                        {
                                            fIni = perIni3;
                                        }
                                    }
                                }

                                // Idem para a comparação oposta no fim do periodo
                                if (fFim.DayOfWeek == DayOfWeek.Friday)
                                {
                                    // Mirror of the Monday rule: a Friday end moves to Saturday,
                                    // then Sunday, each only while on or before both the period
                                    // end and the effective absence end. Example: absence dates
                                    // Monday 6 to Friday 10, absence record 1 to 15 and period 1
                                    // to 31 give Saturday 4 to Sunday 12.
                                    DateTime perFim = fFim.Date.AddDays(1);//Faltas terminadas na sexta-feira, assumir fim no sábado seguinte
                                    DateTime perDataFim = Convert.ToDateTime(registos.Valor("PerFinal")).Date;
                                    if (perFim <= perDataFim && perFim <= ausFim)
                                    {
                                        fFim = perFim;
                                        DateTime perFim2 = perFim.AddDays(1);//Assumir fim no domingo seguinte
                                        if (perFim2 <= perDataFim && perFim2 <= ausFim)
                                        {
                                            fFim = perFim2;
                                        }
                                    }
                                }

                                // Inclusive day count capped at 30; for the example above, 12 − 4
                                // + 1 = 9 days. Duration() keeps the span positive even if the
                                // dates came reversed.
                                linha.Duracao = Extensions.FixDuracao(linha.AnoRef, linha.PeriodoRef, Math.Min(30, (fFim - fIni).Duration().Days + 1));
                            }

                            // A new employee, year or period starts a fresh total; otherwise the
                            // line's days are added, and any excess over 30 is taken off this
                            // line. Example: lines of 20 and 15 days leave the second at 10 and
                            // the total at 30.
                            if (funcAccum.Item1 != linha.Funcionario || funcAccum.Item2 != linha.AnoRef || funcAccum.Item3 != linha.PeriodoRef)
                            {
                                funcAccum = new Tuple<string, int, int, double>(linha.Funcionario, linha.AnoRef, linha.PeriodoRef, linha.Duracao);
                            }
                            else
                            {
                                funcAccum = new Tuple<string, int, int, double>(funcAccum.Item1, funcAccum.Item2, funcAccum.Item3, funcAccum.Item4 + linha.Duracao);
                                if (funcAccum.Item4 > 30)
                                {
                                    linha.Duracao -= (funcAccum.Item4 - 30); // Limita dias a 30 corridos
                                    funcAccum = new Tuple<string, int, int, double>(funcAccum.Item1, funcAccum.Item2, funcAccum.Item3, 30);
                                }
                            }

                            // Remuneration per fixed day times the absence days, e.g. 600 / 30 ×
                            // 10 = 200.
                            linha.ValorParcial30 = Convert.ToDouble(registos.Valor("Vencimento")) / linha.DiasProc30 * linha.Duracao;

                            linha.Notas += $"Vencimento considerado = {Convert.ToDouble(registos.Valor("Vencimento"))}\n";

                            // When the remuneration is below the minimum wage, the proportional
                            // amount itself is the floor. Otherwise two thirds of it is used, and
                            // the floor comes from the minimum wage.
                            if (Convert.ToDouble(registos.Valor("Vencimento")) < linha.RMMG)
                            {
                                linha.LimMin = linha.ValorParcial30.Value;
                                linha.Notas += $"Limite mín. = Vencimento base 30 dias (Vencimento < RMMG).\n";

                                // PercHorario is not set on this path, so it keeps whatever value
                                // the line already holds.
                                linha.LimMax = Extensions.Arredonda(linha.Duracao * linha.RMMGDia * 3 * linha.PercHorario, 2);
                                linha.Notas += $"Limite máx. = 3 x RMMG.\n";
                            }
                            else
                            {
                                // Example: 200 becomes 133.33; the floor is days × daily minimum
                                // wage × hour coefficient.
                                linha.ValorParcial30 = Extensions.Arredonda(linha.ValorParcial30.Value * 2 / 3, 2);
                                linha.LimMin = Extensions.Arredonda(linha.Duracao * linha.RMMGDia * linha.PercHorario, 2);
                                linha.RetribNormalDia = linha.RetribNormal / linha.DiasProc30;

                                // From reference year 2021, unless usarRegrasCodTrab is set, the
                                // floor is raised to the daily normal retribution times the days
                                // whenever that product is larger.
                                if (linha.AnoRef >= 2021 && !usarRegrasCodTrab)
                                {
                                    var retMinSugerida = linha.RetribNormalDia * linha.Duracao;
                                    if (retMinSugerida > linha.LimMin)
                                    {
                                        linha.LimMin = Extensions.Arredonda(retMinSugerida, 2);
                                        linha.Notas += $"Como retribuição normal ilíquida é superior ao RMMG então Limite mín. = {linha.Duracao:0.###} dias * Retribuição normal por dia ({linha.RetribNormal / linha.DiasProc30:C2})\n";
                                    }
                                    else
                                    {
                                        linha.Notas += $"Limite mín. = {linha.Duracao:0.###} dias * RMMG por dia\n";
                                    }
                                }
                                else
                                {
                                    linha.Notas += $"Limite mín. = {linha.Duracao:0.###} dias * RMMG por dia\n";
                                }
                                linha.LimMax = Extensions.Arredonda(linha.Duracao * linha.RMMGDia * 3 * linha.PercHorario, 2);
                                linha.Notas += $"Limite máx. = 3 x Limite mín.\n";
                            }
                            
                            // Clamps the proportional amount between the limits; Math.Min is
                            // applied last, so if the floor exceeds the ceiling, the ceiling wins.
                            // Example: 133.33 with limits 253.33 and 760.00 gives 253.33.
                            linha.NovoValor = Math.Min(Math.Max(linha.ValorParcial30.Value, linha.LimMin), linha.LimMax);
                        }
                        else
                        {
                            // Without the social-security rule, the hour coefficient is the
                            // schedule/instrument ratio capped at 1, e.g. 20 h / 40 h = 0.5; with
                            // no instrument hours the coefficient is left unchanged.
                            if (horasIRT > 0)
                            {
                                linha.PercHorario = Math.Min(1, horasHorario / horasIRT);
                                linha.Notas += $"Coeficiente horário parcial vs completo {linha.PercHorario:0.###} = {horasHorario:0.###}h horário / {horasIRT}h IRT\n";
                            }
                            // RecalculaLinhaParcial receives the line with the movement's own
                            // start and end dates. The limits below read Duracao, RMMGDia,
                            // PercHorario and RetribNormalDia from the line as it stands after
                            // that call.
                            RecalculaLinhaParcial(motor, company, linha, Convert.ToDateTime(registos.Valor("DataInicial")), Convert.ToDateTime(registos.Valor("DataFinal")), rmmg);
                            linha.LimMin = Extensions.Arredonda(linha.Duracao * linha.RMMGDia * linha.PercHorario, 2);

                            if (linha.AnoRef >= 2021 && !usarRegrasCodTrab)
                            {
                                // Unlike the full-time path, the suggested floor is rounded to two
                                // decimals before the comparison.
                                double ilMinSugerido = Extensions.Arredonda(linha.RetribNormalDia * linha.Duracao, 2);
                                if (ilMinSugerido > linha.LimMin)
                                {
                                    linha.LimMin = ilMinSugerido;
                                    linha.Notas += $"Como retribuição normal ilíquida é superior ao RMMG então Limite mín. = {linha.Duracao:0.###} dias * Retribuição normal por dia ({linha.RetribNormal / linha.DiasProc30:C2})\n";
                                }
                                else
                                {
                                    linha.Notas += $"Limite mín. = {linha.Duracao:0.###} dias * RMMG por dia\n";
                                }
                            }
                            else
                            {
                                linha.Notas += $"Limite mín. = {linha.Duracao:0.###} dias * RMMG por dia\n";
                            }
                            
                            linha.LimMax = Extensions.Arredonda(linha.Duracao * linha.RMMGDia * 3 * linha.PercHorario, 2);
                            
                            // Here the movement's current value, not a rebuilt amount, is clamped
                            // between the limits.
                            linha.NovoValor = Math.Min(Math.Max(linha.ValorAtual, linha.LimMin), linha.LimMax);
                        }
					}
					else
					{

                        // When fixFev28 is set, FixDuracaoFev receives the first and last absence
                        // dates (possibly DBNull) along with the duration, and any note it returns
                        // is appended.
                        if (fixFev28)
                        {
                            linha.Duracao = Extensions.FixDuracaoFev(registos.Valor("FaltaInicial"), registos.Valor("FaltaFinal"), linha.Duracao, out string f);
                            if (!string.IsNullOrWhiteSpace(f))
                                linha.Notas += f;
                        }

                        // Only with propLimHorasCompleto are full-time limits scaled by the hour
                        // coefficient capped at 1; otherwise PercHorario keeps its existing value.
                        if (propLimHorasCompleto)
                        {
                            if (horasIRT > 0)
                            {
                                linha.PercHorario = Math.Min(1, horasHorario / horasIRT);
                                linha.Notas += $"Coeficiente horário {linha.PercHorario} = {horasHorario}h horário / {horasIRT}h IRT\n";
                            }
                        }
                        // When MOE is set (from PertenceOrgaosSoc), the floor starts at 0, but the
                        // 2021 normal-retribution rule below can still raise it. The ceiling is
                        // still based on the minimum wage.
                        if (linha.MOE)
                        {
                            linha.LimMin = 0;
                            linha.Notas += $"Como MOE não é considerado o limíte do RMMG.\n";
                        }
                        else
                        {
                            // Example: 10 days × 25.33 × 1 = 253.33.
                            linha.LimMin = Extensions.Arredonda(linha.Duracao * linha.RMMGDia * linha.PercHorario, 2);
                        }

                        linha.Notas += $"RMMG por dia = {rmmg:N2} / {Convert.ToDouble(registos.Valor("DiasProcessamentoFixo30"))} dias proc. fixo\n";

                        // RetribNormalDia is set here from the summed normal retribution; on this
                        // path the raised floor is not rounded.
                        if (linha.AnoRef >= 2021 && !usarRegrasCodTrab)
                        {
                            linha.RetribNormalDia = linha.RetribNormal / linha.DiasProc30;
                            var retMinSugerida = linha.RetribNormalDia * linha.Duracao;
                            if (retMinSugerida > linha.LimMin)
                            {
                                linha.LimMin = retMinSugerida;
                                linha.Notas += $"Como retribuição normal ilíquida é superior ao RMMG então Limite mín. = {linha.Duracao:0.###} dias * Retribuição normal por dia ({linha.RetribNormal / linha.DiasProc30:C2})\n";
                            }
                            else
                            {
                                linha.Notas += $"Limite mín. = {linha.Duracao:0.###} dias * RMMG por dia\n";
                            }
                        }
                        else
                        {
                            linha.Notas += $"Limite mín. = {linha.Duracao:0.###} dias * RMMG por dia\n";
                        }

                        // The ceiling is three daily minimum wages per day scaled by the
                        // coefficient, e.g. 3 × 253.33 = 760.00 for 10 days, even when the floor
                        // was raised to the normal retribution or set to 0 for MOE.
                        linha.LimMax = Extensions.Arredonda(linha.Duracao * linha.RMMGDia * 3 * linha.PercHorario, 2);

                        // The current value is clamped: 900 becomes 760.00, and 100 becomes
                        // 253.33.
                        linha.NovoValor = Math.Min(Math.Max(linha.ValorAtual, linha.LimMin), linha.LimMax);
                        linha.Notas += $"Limite máx. = 3 x Limite mín.\n";
                    }
                    registos.Seguinte();
                }
                y++;

                // Percentage of companies finished, e.g. 2 of 4 gives 50; the company is passed as
                // the user state.
                progress(this, new ProgressChangedEventArgs((int)(y * 100.0 / companies.Count), company));
                // Checked only after a whole company, so a cancel request waits until that
                // company's rows are all processed.
                if (cancelArgs.Cancel)
                    throw new OperationCanceledException();
            }

            // One warning per line, in the order the rows were met.
            avisos = retAvisos.ToString();
            return linhas;
        }
    }
}
