/*
 * Loads layoff data from each company's database: employees with any absence records that overlap
 * a date window, absence types merged across companies, and layoff processing lines with their
 * computed compensation. Every method loops over the companies in order and runs its SQL through
 * GetData with the company's Codigo. It then converts each DataRow into an entity, reports
 * progress through the handler, and throws OperationCanceledException once cancelArgs.Cancel is
 * set. Cancellation is only checked between companies, so the rows of the current company are
 * always finished first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using DRAROTRO.HumanResources.SS2020.Entities;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
	/// <summary>
	/// Base class for engines ie. which categories of DRAROTRO will be accessed
	/// </summary>
	public abstract partial class EngineBase
	{
		/// <summary>
		/// Iterator method, so no query runs until the caller enumerates it, and a cancellation
		/// surfaces as an exception thrown from the enumeration. The LEFT JOIN yields one row per
		/// absence record overlapping the window, or a single row with null absence columns when
		/// there is none.
		/// </summary>
		public virtual IEnumerable<Employee> GetEmployees(IEnumerable<Company> companies, DateTime dataInicio, DateTime dataFim, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
		{
			int count = 0;
			foreach (var company in companies)
			{
				// The NOT(start > dataFim OR end < dataInicio) test keeps absences that touch the
				// window at all, inclusive of both ends, after truncating both stored dates to
				// whole days.
				var data = GetData(company.Codigo, $@"SELECT F.Codigo, F.Nome, Est = E.Estabelecimento + ' - ' + E.Nome
, Dep = CASE WHEN D.Departamento IS NULL THEN '<Indefinido>' ELSE  D.Departamento + ' - ' + D.Descricao END
, TPes = CASE WHEN P.Tipo IS NULL THEN '<Indefinido>' ELSE P.Tipo + ' - ' + P.Descricao END
, Cat = CASE WHEN C.Categoria IS NULL THEN '<Indefinido>' ELSE C.Categoria + ' - ' + C.Descricao END
, FCB.Ausencia, FCB.DataInicial, FCB.DataFinal, EstadoDesc = ISNULL(CASE FCB.Estado WHEN 1 THEN 'Introduzida' WHEN 2 THEN 'Prorrogada' WHEN 3 THEN 'Terminada' END, '<Nenhum>')
, F.PertenceOrgaosSoc, NISS = F.NumBeneficiario
FROM {company.DBName}..Funcionarios F
	 INNER JOIN {company.DBName}..Situacoes S ON F.Situacao = S.Situacao AND S.Tipo < 2
	 LEFT JOIN {company.DBName}..Estabelecimentos E ON F.CodEstabelecimento = E.Estabelecimento
	 LEFT JOIN {company.DBName}..Departamentos D ON F.CodDepartamento = D.Departamento
	 LEFT JOIN {company.DBName}..TiposPessoal P ON F.TipoPessoal = P.Tipo
	 LEFT JOIN {company.DBName}..Categorias C ON F.Categoria = C.Categoria
     LEFT JOIN {company.DBName}..FuncComplementosBaixa FCB ON F.Codigo = FCB.Funcionario AND NOT(CAST(FLOOR(CAST(FCB.DataInicial AS float)) AS datetime) > '{dataFim.ToSql()}' OR CAST(FLOOR(CAST(FCB.DataFinal AS float)) AS datetime) < '{dataInicio.ToSql()}')
ORDER BY F.Codigo
");
				// Holds the employee whose rows are being read, so that later rows with the same
				// code extend it instead of creating a new one.
				Employee employee = null;
				foreach (DataRow row in data.Rows)
				{
					// Grouping relies on the ORDER BY F.Codigo: an employee's rows must be
					// consecutive, or the same code would start a second Employee.
					if (employee == null || employee.Funcionario != Convert.ToString(row[0]))
					{
						// Start a new employee
						employee = new Employee
						{
							Empresa = company.Codigo,
							Funcionario = Convert.ToString(row[0]),
							Nome = Convert.ToString(row[1]),
							Estabelecimento = Convert.ToString(row[2]),
							Departamento = Convert.ToString(row[3]),
							TipoPessoal = Convert.ToString(row[4]),
							Categoria = Convert.ToString(row[5]),
							MOE = Convert.ToBoolean(row["PertenceOrgaosSoc"]),
							NISS = Convert.ToString(row["NISS"]),
							Selected = true
						};
						// Column 6 is FCB.Ausencia, which is only non-null when the join found an
						// overlapping absence.
						if (!DBNull.Value.Equals(row[6]))
						{
							employee.AusenciaPeriodo = $"'{Convert.ToString(row["Ausencia"])}' {Convert.ToString(row["EstadoDesc"])} de {Convert.ToDateTime(row["DataInicial"]).ToShortDateString()} a {Convert.ToDateTime(row["DataFinal"]).ToShortDateString()}";
							// Any employee with an overlapping absence starts unselected, and only
							// employees without one remain Selected.
							employee.Selected = false;
						}
						else
						{
							employee.AusenciaPeriodo = "<Inexistente>";
						}
						// The object is yielded before its later rows are read, so its
						// AusenciaPeriodo only holds every absence once enumeration has moved past
						// all of that employee's rows.
						yield return employee;
					}
					else if (!DBNull.Value.Equals(row[6]))
					{
						// Add to the existing one
						employee.AusenciaPeriodo += $"\n'{Convert.ToString(row["Ausencia"])}' {Convert.ToString(row["EstadoDesc"])} de {Convert.ToDateTime(row["DataInicial"]).ToShortDateString()} a {Convert.ToDateTime(row["DataFinal"]).ToShortDateString()}";
						// Each further overlapping absence becomes a new line in the text and
						// keeps the employee unselected.
						employee.Selected = false;
					}
				}
				if (cancelArgs.Cancel)
				{
					throw new OperationCanceledException();
				}
				// The count is read before the increment and divided as an integer, so with 4
				// companies the reports are 0, 25, 50 and 75, and 100 is never sent.
				progress(this, new ProgressChangedEventArgs(count++ * 100 / companies.Count(), company));
				// Resetting here makes the first row of the next company always start a new
				// Employee, even if its code equals the last code of the previous company.
				employee = null;
			}
		}

		/// <summary>
		/// Merges absence types by Codigo across companies. The first company that has a code
		/// supplies its Descricao and Tipo, and later companies are only appended to
		/// AssociatedCompanies.
		/// </summary>
		public virtual List<TipoAusencia> GetTiposAusencia(IEnumerable<Company> companies, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
		{
			// Get the tipos de ausencia for companies
			int count = 0;
			var tiposAusenciaConsolidados = new List<TipoAusencia>();
			foreach (var company in companies)
			{
				var data = GetData(company.Codigo, $@"SELECT Ausencia, Descricao, TipoAusencia FROM TiposAusencia TA  ");
				foreach (DataRow dataRow in data.Rows)
				{
					// Linear lookup by exact, case-sensitive string equality. A code repeated
					// within one company's rows adds that company to the list again.
					var added = tiposAusenciaConsolidados.FirstOrDefault(c => c.Codigo == Convert.ToString(dataRow[0]));
					if (added != null)
					{
						// Add company
						added.AssociatedCompanies.Add(company);
					}
					else
					{
						tiposAusenciaConsolidados.Add(new TipoAusencia
						{
							Codigo = Convert.ToString(dataRow[0]),
							Descricao = Convert.ToString(dataRow[1]),
							Tipo = Convert.ToInt32(dataRow[2]),
							AssociatedCompanies = new List<Company>(new[] { company })
						});
					}
				}
				if (cancelArgs.Cancel)
				{
					throw new OperationCanceledException();
				}
				// Same progress rule as GetEmployees: reports are taken before the increment, so
				// the last one is (n-1)*100/n.
				progress(this, new ProgressChangedEventArgs(count++ * 100 / companies.Count(), company));
			}
			return tiposAusenciaConsolidados;
		}

		/// <summary>
		/// Reads the movement lines of origin 7, 11 or 21 for the given year, fiscal month and
		/// absence codes. For each line it computes the normal retribution over the absence
		/// duration, the part still paid after the layoff percentage, a minimum retribution, and
		/// the compensation NovoValor. Warnings go to avisos.
		/// </summary>
		public virtual List<LinhaProcLayoff> GetLayoffProcessings(IEnumerable<Company> companies, int ano, int mes, IEnumerable<string> ausencias, bool propLimHorasCompleto, bool parciaisUsaRegraSS, bool usarRegrasCodTrab, bool fixFev28, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs, out string avisos)
		{
			StringBuilder avisosBuilder = new StringBuilder();
			var gCompany = companies.FirstOrDefault().Codigo;
			List<LinhaProcLayoff> procLays = new List<LinhaProcLayoff>();
			LinhaProcLayoff plAtual = null;
			// Each company gets an equal share of the 0–100 progress range; with 4 companies each
			// share is 25.
			var consolidatedStep = 100.0 / companies.Count();
			double consolidatedProg = 0.0;
			foreach (var company in companies)
			{
				// Absence codes have their quotes doubled before being joined into the IN lists. X
				// counts the distinct processed fault days inside each line's dates, skipping day
				// 31 unless something was discounted, and also gives the first and last such day.
				// PercLayoff comes from the complement bracket with the lowest NDiasInicial, using
				// the payment or advance percentage that matches the line's code.
				var query = $@"SELECT M.Funcionario, F.Nome, M.Valor, Dias = ISNull(X.Dias, 0.0), M.NumProc
, M.DomicilioFiscal
, TxSS = CASE WHEN ValorSujeitoSegSocial <> 0 THEN ValorSegSocialEntPatronal / ValorSujeitoSegSocial * 100 ELSE 0 END
, M.IdLinha, M.AnoReferencia, M.PeriodoReferencia
, RegimeParcial = CASE WHEN (SELECT TOP 1 RD.RegimeDuracao FROM {company.DBName}..FuncHorarios FH INNER JOIN {company.DBName}..HorariosTrabalho H ON FH.Horario = H.Horario INNER JOIN {company.DBName}..RegimesDuracaoTrab RD ON H.RegimeDTrab = RD.RegimeDTrab  WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC) = 2 THEN 1 ELSE 0 END
, HorasHorario = COALESCE((SELECT TOP 1 H.TotalHoras FROM {company.DBName}..FuncHorarios FH INNER JOIN {company.DBName}..HorariosTrabalho H ON FH.Horario = H.Horario WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC), (CASE WHEN F.NumHorasSemInstrumentos = 1 THEN F.HorasSemana ELSE I.NumHoras END), 0.0)
, HorasIRT = I.NumHoras
, S.Situacao, S.Tipo, F.PertenceOrgaosSoc
, M.DataInicial, M.DataFinal, FaltaInicial = X.Ini, FaltaFinal = X.Fim, P.DiasProcessamentoFixo30

, RetribuicaoNormal = ISNULL(
	(SELECT SUM(ValorIliquido)
	 FROM	{company.DBName}..MovimentosFuncionarios M1
            INNER JOIN {company.DBName}..ComplementosBaixaRem CBR ON M1.CodMov = CBR.Remuneracao AND CBR.Ausencia = M.Ausencia
	 WHERE	M1.Funcionario = M.Funcionario AND M1.Origem IN (1, 3) AND M1.AnoReferencia = M.AnoReferencia AND M1.MesFiscalReferencia = M.MesFiscalReferencia 
			AND M1.CalculoDiferido = 0 AND M1.TipoVenc = 1 AND M1.TipoTabela = 1
	), 0.0)
, PercLayoff = ISNULL(PC.PercComplemento, 0.0)
, M.CodMov
, TipoRem = CASE WHEN M.CodMov = A.RemPagamento THEN 0 ELSE 1 END

, DataAusIniEfetiva = (SELECT DataInicial FROM FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, DataAusFimEfetiva = (SELECT DataFinal FROM FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, PerInicial = P.DataInicio, PerFinal = P.DataFim
, M.Ausencia

FROM {company.DBName}..MovimentosFuncionarios M
    CROSS JOIN {company.DBName}..ParametrosRHP R
    INNER JOIN {company.DBName}..TiposAusencia A ON M.Ausencia = A.Ausencia AND M.CodMov IN (A.RemPagamento, A.RemAdiantamento)
    INNER JOIN {company.DBName}..PeriodoDetalhado P ON P.Periodo = M.Periodo and P.Ano = M.AnoReferencia and P.NumPeriodo = M.PeriodoReferencia 
	INNER JOIN {company.DBName}..Funcionarios F ON M.Funcionario = F.Codigo
    INNER JOIN {company.DBName}..Instrumentos I ON M.Instrumento = I.Instrumento
    INNER JOIN {company.DBName}..Situacoes S ON F.Situacao = S.Situacao
    LEFT JOIN (
		SELECT Ausencia, RN = ROW_NUMBER() OVER (PARTITION BY Ausencia ORDER BY NDiasInicial), PercComplemento, TipoRem = 0 FROM TiposAusenciaComplementos
		UNION ALL
		SELECT Ausencia, RN = ROW_NUMBER() OVER (PARTITION BY Ausencia ORDER BY NDiasInicial), PercAdiantamento, TipoRem = 1 FROM TiposAusenciaComplementos
	) PC ON PC.Ausencia = A.Ausencia AND PC.RN = 1 AND CASE WHEN M.CodMov = A.RemPagamento THEN 0 ELSE 1 END = PC.TipoRem

LEFT JOIN (
    SELECT M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
        , Dias = COUNT(DISTINCT CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME))
        , Ini = MIN((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
        , Fim = MAX((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
      FROM {company.DBName}..MovimentosFuncionarios M 
		   INNER JOIN {company.DBName}..TiposAusencia TA ON M.CodMov IN (TA.RemPagamento, TA.RemAdiantamento) AND M.Ausencia = TA.Ausencia
		   INNER JOIN {company.DBName}..TiposAusenciaFaltas TAF ON TAF.Ausencia = TA.Ausencia
           INNER JOIN {company.DBName}..PeriodoDetalhado PD ON M.Periodo = PD.Periodo AND PD.Ano = M.AnoReferencia AND PD.MesFiscal = M.MesFiscalReferencia
	       INNER JOIN {company.DBName}..CadastroFaltas CF ON CF.JaProcessado = 1 AND CF.Falta = TAF.Falta AND M.Funcionario = CF.Funcionario
                                        AND CF.NumProc = M.NumProc AND ((M.CalculoDiferidoActivo = 1 AND CF.DATA BETWEEN PD.DataInicio AND PD.DataFim) OR M.CalculoDiferidoActivo = 0)
										AND CF.DATA >= (CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME)) 
										AND CF.DATA < DATEADD(DAY, 1, (CAST(FLOOR(CAST(M.DataFinal AS FLOAT)) AS DATETIME)))
										AND (DAY(CF.DATA) < 31 OR CF.ValorDescontado > 0)
     WHERE M.Origem IN (7,11,21) AND TA.Ausencia IN ('{String.Join("','", ausencias.Select(ausencia => ausencia?.Replace("'", "''")))}')
           
	GROUP BY M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
	) X ON M.NumProc = X.NumProc AND M.IdLinha = X.IdLinha AND M.Funcionario = X.Funcionario AND M.CodMov = X.CodMov

WHERE M.Ano = {ano} AND M.Origem IN (11,7,21) AND M.MesFiscal = {mes} AND M.Ausencia IN ('{String.Join("','", ausencias.Select(ausencia => ausencia?.Replace("'", "''")))}')";
				var data = GetData(company.Codigo, query);
				// Splits the company's share among its rows; a share of 25 over 50 rows gives 0.5
				// per row.
				var stepNEmployee = consolidatedStep / data.Rows.Count;
				var prog = 0.0;
				foreach (DataRow row in data.Rows)
				{
					// plAtual is assigned inside the Add, so every change below edits the object
					// already in the list. PercLayoff is turned into a fraction, so 70 becomes
					// 0.7.
					procLays.Add(plAtual = new LinhaProcLayoff
					{
						Empresa = company.Codigo,
						Funcionario = Convert.ToString(row["Funcionario"]),
						Nome = Convert.ToString(row["Nome"]),
						ValorAtual = Convert.ToDouble(row["Valor"]),
						NumProc = Convert.ToInt32(row["NumProc"]),
						TxSS = Math.Round(Convert.ToDouble(row["TxSS"]), 3),
						IdLinha = Convert.ToInt32(row["IdLinha"]),
						AnoRef = Convert.ToInt32(row["AnoReferencia"]),
						PeriodoRef = Convert.ToInt32(row["PeriodoReferencia"]),
						Parcial = Convert.ToInt32(row["RegimeParcial"]) == 1,
						Situacao = Convert.ToString(row["Situacao"]),
						TipoSituacao = Convert.ToInt32(row["Tipo"]),
						MOE = Convert.ToBoolean(row["PertenceOrgaosSoc"]),
						RMMG = DaRmmg(Convert.ToInt32(row["AnoReferencia"]), Convert.ToInt32(row["DomicilioFiscal"])),
						Duracao = Convert.ToDouble(row["Dias"]),
						PercLayoff = Convert.ToDouble(row["PercLayoff"]) / 100,
						DiasPeriodo = Convert.ToDouble(row["DiasProcessamentoFixo30"]),
						Remuneracao = Convert.ToString(row["CodMov"]),
						Tipo = (LinhaProcLayoff.eTipoRemuneracao) Convert.ToInt32(row["TipoRem"])
					});
					var horasHorario = Convert.ToDouble(row["HorasHorario"]);
					var horasIRT = Convert.ToDouble(row["HorasIRT"]);
					// For Vencimento lines, this branch only sets a note and a zero minimum, and
					// computes no compensation.
					if (plAtual.Tipo == LinhaProcLayoff.eTipoRemuneracao.Vencimento)
					{
						plAtual.Notas = "(Vencimento Período)";
						plAtual.RetribMin = 0;
					}
					else if (plAtual.Parcial)
					{
						// With the SS rule, the duration is the calendar span of the fault days,
						// widened over an adjacent weekend, instead of the counted Dias.
						if (parciaisUsaRegraSS)
						{
							bool saveProceed = true;
							// If either range is missing, a warning is recorded and the duration
							// stays at the SQL Dias count. The retribution steps after this block
							// still run for the line.
							if (DBNull.Value.Equals(row["FaltaInicial"]) || DBNull.Value.Equals(row["FaltaFinal"]))
							{
								avisosBuilder.AppendLine($"Não foi possivel determinar as faltas associadas à ausência do funcionário {plAtual.Funcionario} na empresa {company.Codigo}.");
								saveProceed = false;
							}
							if (DBNull.Value.Equals(row["DataAusIniEfetiva"]) || DBNull.Value.Equals(row["DataAusFimEfetiva"]))
							{
								avisosBuilder.AppendLine($"Não foi possivel determinar a ausência total para o funcionário {plAtual.Funcionario} na empresa {company.Codigo}.");
								saveProceed = false;
							}
							if (saveProceed)
							{
								var inicioFaltas = Convert.ToDateTime(row["FaltaInicial"]).Date;
								var fimFaltas = Convert.ToDateTime(row["FaltaFinal"]).Date;
								var inicioAusencia = Convert.ToDateTime(row["DataAusIniEfetiva"]).Date;
								var fimAusencia = Convert.ToDateTime(row["DataAusFimEfetiva"]).Date;

								// Pegar imediatamente no caso do dia anterior ao primeiro dia ser domingo
								{
									// A span starting on Monday moves back to Sunday and then to
									// Saturday, each step only if it stays within both the
									// effective absence and the period start.
									if (inicioFaltas.DayOfWeek == DayOfWeek.Monday)
									{
										var pFaltasInicio = inicioFaltas.AddDays(-1);
										var periodoInicio = Convert.ToDateTime(row["PerInicial"]).Date;
										if (pFaltasInicio >= inicioAusencia && pFaltasInicio >= periodoInicio)
										{
											inicioFaltas = pFaltasInicio;

											// Pegar no caso do dia ser o Sábado
											var pFaltasInicio2 = pFaltasInicio.Date.AddDays(-1);
											if (pFaltasInicio2 >= inicioAusencia && pFaltasInicio2 >= periodoInicio)
											{
												inicioFaltas = pFaltasInicio2;
											}
										}
									}
								}
								// Pegar imediatamente no caso do ultimo dia coicindente com o fim do periodo ser sabado
								{
									// Mirror of the start rule: a span ending on Friday moves
									// forward to Saturday and then Sunday, each step only if it is
									// not past the period end or the absence end.
									if (fimFaltas.DayOfWeek == DayOfWeek.Friday)
									{
										var pFaltasFim = fimFaltas.Date.AddDays(1);
										var periodoFim = Convert.ToDateTime(row["PerFinal"]).Date;
										if (pFaltasFim <= periodoFim && pFaltasFim <= fimAusencia.Date)
										{
											fimFaltas = pFaltasFim;

											// Pegar no caso do dia ser a Domingo
											var pFaltasFim2 = pFaltasFim.AddDays(1);
											if (pFaltasFim2 <= periodoFim && pFaltasFim2 <= fimAusencia.Date)
											{
												fimFaltas = pFaltasFim2;
											}
										}
									}
								}
								// Get Duração of ausencia
								plAtual.Duracao = Extensions.FixDuracao(plAtual.AnoRef, plAtual.PeriodoRef, Math.Min(30, ((fimFaltas - inicioFaltas).Duration()).Days + 1));
							}
						}
						else
						{
							if (horasIRT > 0)
							{
								// Schedule hours relative to instrument hours, capped at 1; 20h
								// against 40h gives 0.5.
								plAtual.PercHorario = Math.Min(1, horasHorario / horasIRT);
								plAtual.Notas += $"Coeficiente horário parcial vs completo {plAtual.PercHorario:0.###} = {horasHorario:0.###}h horário / {horasIRT}h IRT\n";
							}
							// recalcular a duração com a tabela de dias de período fixo
							double horasMes = 0.0, horasFalta = 0.0;
							RecalculaLinhaParcial(company, plAtual, Convert.ToDateTime(row["DataInicial"]), Convert.ToDateTime(row["DataFinal"]), Convert.ToString(row["Ausencia"]), out horasMes, out horasFalta);
							// Both hour totals are divided by 6: 120 month hours give 20 period
							// days, and 61 fault hours give 10.17 after rounding to two decimals.
							plAtual.DiasPeriodo = horasMes / 6.0;
							plAtual.RMMG = plAtual.RMMG * plAtual.PercHorario;
							plAtual.Duracao = Extensions.FixDuracao(plAtual.AnoRef, plAtual.PeriodoRef, Math.Round(horasFalta / 6.0, 2, MidpointRounding.AwayFromZero));
						}

						// calcular o valor retributivo período
						plAtual.RetribNormalPorDia = Convert.ToDouble(row["RetribuicaoNormal"]) / plAtual.DiasPeriodo;
						plAtual.RetribNormal = plAtual.RetribNormalPorDia * plAtual.Duracao;
						plAtual.RetribParcial = plAtual.RetribNormal * (1.0 - plAtual.PercLayoff);

						double doisTercos = 2.0 / 3.0 * plAtual.RetribNormal;
						// Under the SS rule, when RMMG is higher than the whole month's
						// RetribuicaoNormal, the floor is the period's normal retribution itself.
						// Otherwise RMMG is pro-rated over the absence days.
						double rmmgPeriodo = (parciaisUsaRegraSS && (plAtual.RMMG > Convert.ToDouble(row["RetribuicaoNormal"]))) ? plAtual.RetribNormal : ((plAtual.RMMG / plAtual.DiasPeriodo) * plAtual.Duracao);
						double minimoRmmg = rmmgPeriodo * 3;
						// The minimum is the smaller of two thirds of the normal retribution and
						// three times the pro-rated RMMG, but never below the pro-rated RMMG.
						plAtual.RetribMin = Math.Max(Math.Min(doisTercos, minimoRmmg), rmmgPeriodo);
						plAtual.Notas += $"Retribuição normal dia/período = Soma remunerações período {Convert.ToDouble(row["RetribuicaoNormal"])} / {plAtual.DiasPeriodo:0.##} dias período x {plAtual.Duracao:0.##} dias ausência\n " +
								$"Retribuição parcial/período = Retribuição normal período * {1 - plAtual.PercLayoff:P} trabalho\n" +
								$"2/3 Remuneração normal no período = {doisTercos:0.##}\n" +
								$"RMMG/período = {plAtual.RMMG:0.##} RMMG/{plAtual.DiasPeriodo:0.##} dias período x {plAtual.Duracao:0.##} dias\n";
						if (parciaisUsaRegraSS && (plAtual.RMMG > Convert.ToDouble(row["RetribuicaoNormal"])))
						{
							plAtual.Notas += $"Limite mínimo {rmmgPeriodo:0.##} = considera retribuição normal por ser inferior ao RMMG.\n";
						}
						else
						{
							plAtual.Notas += $"Limite mínimo {Math.Min(doisTercos, minimoRmmg):0.##} = mínimo entre 2/3 Remuneração normal {doisTercos:0.##} e 3 RMMG {minimoRmmg:0.##}\n";
						}
						plAtual.Notas +=
								$"Retribuição miníma período = maior entre limite minímo e RMMG por período\n" +
								$"Compensação = diferença retribuição miníma no período e parcial.";
						// The compensation is the shortfall of the partial pay against the
						// minimum, and it is never negative.
						plAtual.NovoValor = Math.Max(0, plAtual.RetribMin - plAtual.RetribParcial);
						// Example: sum 1500 over 30 days, 15 absence days, 0.7 layoff, RMMG 635.
						// Normal is 750, partial 225, two thirds 500, pro-rated RMMG 317.5, times
						// 3 is 952.5. The minimum is 500 and NovoValor is 275. Since 500 is below
						// both 750 and 952.5, the additional amount is min(750, 952.5) - 225 - 275
						// = 250, so NovoValor becomes 525.
						if ((plAtual.AnoRef >= 2021) &&!usarRegrasCodTrab && ((plAtual.NovoValor + plAtual.RetribParcial) < plAtual.RetribNormal) && ((plAtual.NovoValor + plAtual.RetribParcial) < minimoRmmg))
						{
							plAtual.Notas += $"\nÀ compensação de {plAtual.NovoValor:C2}, foi adicionada a compensação adicional para cumprir a retribuição normal com limite de 3xRMMG.";
							plAtual.CompensacaoRetribAdicional = (Math.Min(plAtual.RetribNormal, minimoRmmg) - plAtual.RetribParcial) - plAtual.NovoValor;
							plAtual.NovoValor += plAtual.CompensacaoRetribAdicional;
						}
					}
					else
					{
						// recalcular a duração com a tabela de dias de período fixo
						plAtual.Duracao = Extensions.FixDuracao(plAtual.AnoRef, plAtual.PeriodoRef, plAtual.Duracao);

						string notaFev28;
						// FixDuracaoFev receives the raw fault bounds, which may be DBNull, and
						// returns the adjusted duration along with an optional note.
						if (fixFev28)
						{
							notaFev28 = null;
							plAtual.Duracao = Extensions.FixDuracaoFev(row["FaltaInicial"], row["FaltaFinal"], plAtual.Duracao, out notaFev28);
							if (!string.IsNullOrWhiteSpace(notaFev28))
							{
								plAtual.Notas += notaFev28;
							}
						}

						// For full-time lines, RMMG is only scaled by the schedule ratio when this
						// option is on and instrument hours are positive. No note is written for
						// this scaling.
						if (propLimHorasCompleto && horasIRT > 0)
						{

							plAtual.PercHorario = Math.Min(1, horasHorario / horasIRT);
							plAtual.RMMG = plAtual.RMMG * plAtual.PercHorario;
						}
						plAtual.RetribNormalPorDia = Convert.ToDouble(row["RetribuicaoNormal"]) / plAtual.DiasPeriodo;
						plAtual.RetribNormal = plAtual.RetribNormalPorDia * plAtual.Duracao;
						plAtual.RetribParcial = plAtual.RetribNormal * (1.0 - plAtual.PercLayoff);


						double doisTercos = 2.0 / 3.0 * plAtual.RetribNormal;
						// Unlike the partial branch, the floor here is always the pro-rated RMMG,
						// with no exception for a low RetribuicaoNormal.
						double rmmgPeriodo = (plAtual.RMMG / plAtual.DiasPeriodo) * plAtual.Duracao;
						double minimoRmmg = rmmgPeriodo * 3;
						plAtual.RetribMin = Math.Max(Math.Min(doisTercos, minimoRmmg), rmmgPeriodo);
						plAtual.Notas += $"Retribuição normal dia/período = Soma remunerações período {Convert.ToDouble(row["RetribuicaoNormal"])} / {plAtual.DiasPeriodo} dias período x {plAtual.Duracao} dias ausência\n " +
								$"Retribuição parcial/período = Retribuição normal período * {1 - plAtual.PercLayoff:P} trabalho\n" +
								$"2/3 Remuneração normal no período = {doisTercos:0.##}\n" +
								$"RMMG/período = {plAtual.RMMG:0.##} RMMG / {plAtual.DiasPeriodo} dias período * {plAtual.Duracao} dias\n" +
								$"Limite mínimo {Math.Min(doisTercos, minimoRmmg):0.##} = mínimo entre 2/3 Remuneração normal {doisTercos:0.##} e 3 RMMG {minimoRmmg:0.##}\n" +
								$"Retribuição miníma no período = maior entre limite minímo e RMMG por período\n" +
								$"Compensação é a diferença entre retribuição miníma no período e parcial.";
						plAtual.NovoValor = Math.Max(0, plAtual.RetribMin - plAtual.RetribParcial);
						// Same additional-compensation rule and worked numbers as in the partial
						// branch: it tops the total up to the lower of the normal retribution and
						// three times the pro-rated RMMG.
						if ((plAtual.AnoRef >= 2021) && !usarRegrasCodTrab && ((plAtual.NovoValor + plAtual.RetribParcial) < plAtual.RetribNormal) && ((plAtual.NovoValor + plAtual.RetribParcial) < minimoRmmg))
						{
							plAtual.Notas += $"\nÀ compensação de {plAtual.NovoValor:C2}, foi adicionada a compensação adicional para cumprir a retribuição normal com limite de 3xRMMG.";
							plAtual.CompensacaoRetribAdicional = (Math.Min(plAtual.RetribNormal, minimoRmmg) - plAtual.RetribParcial) - plAtual.NovoValor;
							plAtual.NovoValor += plAtual.CompensacaoRetribAdicional;
						}
					}

					// The postfix increment makes the first row report the start of the company's
					// share, and each later row adds one more per-row step.
					progress(this, new ProgressChangedEventArgs((int)(consolidatedProg + stepNEmployee * prog++), company));
				}
				// After the rows, progress jumps to the end of the company's share, including when
				// the company returned no rows.
				consolidatedProg += consolidatedStep;
				progress(this, new ProgressChangedEventArgs((int)consolidatedProg, company));

				if (cancelArgs.Cancel)
				{
					throw new OperationCanceledException();
				}
			}
			// Warnings are one per line, in processing order, and the string is empty when there
			// were none.
			avisos = avisosBuilder.ToString();
			return procLays;
		}

	}
}
